using System;
using UnityEngine;

/// <summary>
/// A row of the reward assignment's member list: rank, name and score, the reason the member
/// can't be given a reward, and the selection mark; a click reports the row.
/// </summary>
public class AllianceMemberItemRender : MonoBehaviour
{
    public UILabel titleLabel;
    public UILabel nameLabel;
    public UILabel scoreLabel;
    public UILabel stateLabel;
    public GameObject selectedMark;

    public event Action<AllianceMemberItemRender> OnClickedHandler;

    public AllianceMemberItemData Data { get; private set; }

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

    public void FeedData(AllianceMemberItemData data, bool rewardNotReady)
    {
        Data = data;
        titleLabel.text = "R" + data.title;
        nameLabel.text = data.name;
        scoreLabel.text = data.score.ToString();
        string state = string.Empty;
        if (!rewardNotReady)
        {
            if (data.hasBeenDistributed)
                state = Utils.XLAT("toast_alliance_warfare_lord_assigned");
            else if (data.hasLeftAlliace)
                state = Utils.XLAT("alliance_warfare_not_in_alliance_notice");
            else if (data.hasNotContributed)
                state = Utils.XLAT("alliance_warfare_zero_score_notice");
        }
        stateLabel.text = state;
        Select = false;
    }

    public void OnClick()
    {
        if (OnClickedHandler != null)
            OnClickedHandler(this);
    }
}
