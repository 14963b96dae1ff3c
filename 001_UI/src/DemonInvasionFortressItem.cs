/*
 * One selectable fortress entry that shows the fortress id and, when a label is wired, its player
 * count. A click marks it selected unless SetSelectable(false) greyed it out, and selecting raises
 * OnSelected so the owner can clear the previous choice.
 */
using UnityEngine;

public class DemonInvasionFortressItem : MonoBehaviour
{
    [SerializeField]
    private GameObject _rootSelectedTag;

    [SerializeField]
    private UILabel _labelName;

    [SerializeField]
    private UILabel _labelPlayerCount;

    private int _fortressId;
    public int FortressId { get { return _fortressId; } }

    /// <summary>
    /// Raised only on selection; SetSelected(false) hides the tag silently, so an owner can
    /// deselect another item from inside the handler without re-entering it.
    /// </summary>
    public System.Action<DemonInvasionFortressItem> OnSelected;

    private bool _selectable = true;

    public void SetData(int fortressId, int playerCount)
    {
        _fortressId = fortressId;
        _labelName.text = fortressId.ToString();

        // The player-count label is optional; Unity's object truth test skips it when unassigned.
        if(_labelPlayerCount)
        {
            _labelPlayerCount.text = playerCount.ToString();
        }
    }

    public void OnFortressItemClicked()
    {
        if (!_selectable)
            return;
        SetSelected(true);
    }

    /// <summary>
    /// 是否可选
    /// </summary>
    public void SetSelectable(bool selectable)
    {
        _selectable = selectable;
        if (_selectable)
        {
            GreyUtility.Normal(gameObject);
        }
        else
        {
            GreyUtility.Grey(gameObject);
        }
    }

    /// <summary>
    /// 是否被选中
    /// </summary>
    /// <param name="selected"></param>
    public void SetSelected(bool selected)
    {
        _rootSelectedTag.SetActive(selected);
        if(selected)
        {
            if(OnSelected != null)
            {
                OnSelected.Invoke(this);
            }
        }
    }
}
