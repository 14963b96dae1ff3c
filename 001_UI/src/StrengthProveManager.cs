using DB;
using System.Collections.Generic;

/// <summary>
/// Lazily created singleton reading event progress from the stored StrengthProve data and the
/// config for the current group.
/// </summary>
public class StrengthProveManager
{
    private static StrengthProveManager _instance = null;

    public static StrengthProveManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new StrengthProveManager();
            }

            return _instance;
        }
    }

    /// <summary>
    /// Current Activity Group Id.
    /// </summary>
    /// <value>The current group identifier.</value>
    public long CurGroupId
    {
        get
        {
            // The group id comes from the activity data, so the dialog and slots follow whichever
            // group is running now.
            return ActivityManager.Instance.strengthProveData.GroupId;
        }
    }

    /// <summary>
    /// Current Stage.
    /// </summary>
    /// <value>The current stage.</value>
    public long CurStage
    {
        get
        {
            var proveData = DBManager.inst.DB_StrengthProve.Get();
            // 0 when no StrengthProve data has been stored yet.
            return proveData != null ? proveData.TmpStageData.CurStage : 0;
        }
    }

    /// <summary>
    /// Current Progress value of the curren stage.
    /// </summary>
    /// <value>The current progress value.</value>
    public long CurProgressValue
    {
        get
        {
            var proveData = DBManager.inst.DB_StrengthProve.Get();
            // Only the first entry of the progress list counts as progress; an empty list gives 0.
            if (proveData != null && proveData.TmpStageData.CurProgressList.Count > 0)
            {
                return proveData.TmpStageData.CurProgressList[0];
            }

            return 0;
        }
    }

    /// <summary>
    /// Whether the reward of specified stage has been claimed.
    /// </summary>
    /// <returns><c>true</c> if this instance is stage reward claim the specified stage; otherwise, <c>false</c>.</returns>
    /// <param name="stage">Stage index.</param>
    public bool IsStageRewardClaim(long stage)
    {
        var proveData = DBManager.inst.DB_StrengthProve.Get();
        if (proveData != null)
        {
            // A stage counts as claimed only when its index is in the rewarded list; no data means
            // nothing is claimed.
            return proveData.TmpStageData.RewardedStageList.Contains(stage);
        }
        return false;
    }

    /// <summary>
    /// Whether there is any stage reward available.
    /// </summary>
    /// <returns><c>true</c>, if reward available was hased, <c>false</c> otherwise.</returns>
    public bool HasRewardAvailable()
    {
        List<PowerActivityParticularInfo> powerActivityParticularInfos = ConfigManager.inst.DB_PowerActivityParticular.GetInfoListByGroupId(CurGroupId);
        // Fails if the group has no config rows and the list is null.
        for (int i = 0; i < powerActivityParticularInfos.Count; i++)
        {
            PowerActivityParticularInfo info = powerActivityParticularInfos[i];
            // A stage is claimable once progress reaches its target and it has not been claimed;
            // e.g. progress 500 against target 500 counts.
            if (
                !IsStageRewardClaim(info.stage) &&
                CurProgressValue >= info.value)
            {
                return true;
            }
        }

        return false;
    }
}
