using System;
using UnityEngine;

/// <summary>
/// One score reward tier of a contest's personal rewards: the score it needs, and whether the
/// player's score (the alliance war's, or the wonder war's) has reached it.
/// </summary>
public class AllianceWarScoreRewardItem : MonoBehaviour
{
    public UILabel scoreLabel;
    public UILabel stateLabel;

    /// <summary>Raised when the player has claimed this tier's reward.</summary>
    public event Action OnUserScoreClaimed;

    private AllianceWarScoreRewardInfo _info;

    public void InitData()
    {
        _info = null;
        scoreLabel.text = string.Empty;
        stateLabel.text = string.Empty;
    }

    public void SetData(AllianceWarScoreRewardInfo info, RoundData roundData, bool warRunning, bool isAlliance1v1)
    {
        SetData(info, false, roundData, warRunning, isAlliance1v1);
    }

    public void SetData(AllianceWarScoreRewardInfo info, bool isWonder, RoundData roundData, bool warRunning, bool isAlliance1v1)
    {
        _info = info;
        long userScore = AllianceWarPayload.Instance.UserScore;
        scoreLabel.text = Utils.XLAT("id_points_required", "0", info.ScoreReq);
        stateLabel.text = userScore >= info.ScoreReq ? Utils.XLAT("id_reached") : Utils.XLAT("id_not_reached");
    }

    public void ClearData()
    {
        _info = null;
        OnUserScoreClaimed = null;
    }
}
