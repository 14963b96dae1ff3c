using System;
using UnityEngine;

/// <summary>
/// A cell of the reward assignment's item list: the item's icon and name, the member it is given
/// to, and the selection mark; a click reports the cell.
/// </summary>
public class AllianceRewardItemRender : MonoBehaviour
{
    public ItemIconRenderer itemRender;
    public UILabel nameLabel;
    public UILabel ownerLabel;
    public GameObject selectedMark;

    public event Action<AllianceRewardItemRender> OnClickedHandler;

    public AllianceRewardItemData Data { get; private set; }

    private bool _select;

    public bool Select
    {
        get { return _select; }
        set
        {
            _select = value;
            selectedMark.SetActive(value);
        }
    }

    public void FeedData(AllianceRewardItemData data)
    {
        Data = data;
        itemRender.SetData(data.itemId, string.Empty, false, data.count);
        nameLabel.text = data.itemInfo != null ? data.itemInfo.LocName : string.Empty;
        string owner = string.Empty;
        if (data.uid != 0)
        {
            DB.UserData user = DB.DBManager.inst.DB_User.Get(data.uid);
            owner = user != null ? user.userName : data.uid.ToString();
        }
        ownerLabel.text = owner;
        Select = false;
    }

    public void OnClick()
    {
        if (OnClickedHandler != null)
            OnClickedHandler(this);
    }
}
