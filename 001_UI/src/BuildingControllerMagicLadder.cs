/*
 * Shows the magic ladder tower's effect and reward marker, and opens the ladder's main dialog when
 * the tower is tapped. InitBuilding subscribes to building selection, a once-per-second tick and
 * the activity-info port, and Dispose removes those subscriptions. A tap sends an activity-info
 * request. The reply is decoded and then checked for a closed activity, a missing season and the
 * stronghold level, in that order; it opens the dialog only if every check passes. Each tick
 * creates or destroys the effect and toggles the marker from the current MagicLadderManager state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BuildingControllerMagicLadder : BuildingControllerNew
{
    /// <summary>
    /// Parent for the spawned effect, which sits at its local origin with unit scale.
    /// </summary>
    public Transform vfxRoot;
    /// <summary>
    /// Turned on or off every second from CanShowPupple.
    /// </summary>
    public GameObject rewardPupple;

    private const string VFX_PATH = "Prefab/VFX/fx_MagicLadder";

    /// <summary>
    /// Holds the spawned effect instance; null means none is shown, and SetVFX and DeleteVFX both
    /// rely on that.
    /// </summary>
    private GameObject vfx;
    private bool shouldShowVfx = false;

    public override void InitBuilding()
    {
        base.InitBuilding();

        // Tapping any building fires this handler; it acts only when this tower was tapped.
        BuildingControllerNew.onBuildingSelected += OnBuildingSelected;
        Oscillator.Instance.secondEvent += OnSecond;
        MessageHub.inst.GetPortByAction("magicEnergyLadder:getActivityInfo").AddEvent(OnLoadActivityDataCallback);
    }

    public override void Dispose()
    {
        base.Dispose();

        BuildingControllerNew.onBuildingSelected -= OnBuildingSelected;
        MessageHub.inst.GetPortByAction("magicEnergyLadder:getActivityInfo").RemoveEvent(OnLoadActivityDataCallback);

        if (Oscillator.IsAvailable)
        {
            Oscillator.Instance.secondEvent -= OnSecond;
        }
    }

    public void OnBuildingSelected()
    {
        if (mSelectedBuildingController != this)
        {
            return;
        }
        // The request has no payload; its reply arrives through OnLoadActivityDataCallback,
        // registered on the same port in InitBuilding.
        MessageHub.inst.GetPortByAction("magicEnergyLadder:getActivityInfo").SendRequest(null);
    }

    void OnLoadActivityDataCallback(object data)
    {
        // A null reply gets the same toast as a closed activity.
        if (data == null)
        {
            UI.UIManager.inst.toast.Show(Utils.XLAT("toast_magic_tower_close"));
            return;
        }

        ActivityManager.Instance.magicLadderData.Decode(data as Hashtable);

        // Only the first failing check shows a toast, so the player sees one reason at a time.
        if (MagicLadderManager.Instance.IsClosePushed)
        {
            UI.UIManager.inst.toast.Show(Utils.XLAT("toast_magic_tower_close"));
            return;
        }

        if (!MagicLadderManager.Instance.IsSeasonSetup)
        {
            UI.UIManager.inst.toast.Show(Utils.XLAT("event_magic_tower_no_season_on"));
            return;
        }

        if (!MagicLadderManager.Instance.IsStrongLevelSatisfied)
        {
            Dictionary<string, string> para = new Dictionary<string, string>();
            // The limit fills the placeholder keyed "0"; for example, a limit of 10 gives {"0":
            // "10"}.
            para.Add("0", MagicLadderManager.Instance.StrongHoldLevelLimit.ToString());

            UI.UIManager.inst.toast.Show(I2.Loc.ScriptLocalization.GetWithPara("event_stronghold_level_requirement", para));
            return;
        }

        // Tapping again while the dialog is open does not open a second copy.
        if (!UI.UIManager.inst.IsDlgExist("MagicLadder/MagicLadderMainDlg"))
        {
            UI.UIManager.inst.OpenDlg("MagicLadder/MagicLadderMainDlg", null, true, true, true);
        }
    }

    bool IsActivityAvailable()
    {
        // This checks IsSeasonOpened, while the tap path checks IsSeasonSetup.
        return !MagicLadderManager.Instance.IsClosePushed && MagicLadderManager.Instance.IsSeasonOpened;
    }

    void OnSecond(int time)
    {
        // SetVFX and DeleteVFX do nothing when the effect is already in the wanted state, so
        // calling them every tick is cheap.
        if (MagicLadderManager.Instance.IsStrongLevelSatisfied && IsActivityAvailable())
        {
            SetVFX();
        }
        else
        {
            DeleteVFX();
        }

        if (CanShowPupple())
        {
            rewardPupple.SetActive(true);
        }
        else
        {
            rewardPupple.SetActive(false);
        }
    }

    bool CanShowPupple()
    {
        return IsActivityOpenAndInMatchPool() && (IsRewardClaimable() || IsResourcesClaimable());
    }

    bool IsActivityOpenAndInMatchPool()
    {
        return IsActivityAvailable() && !MagicLadderManager.Instance.IsNotJoinedSeason;
    }

    bool IsRewardClaimable()
    {
        // A missing record for the player counts as nothing to claim.
        DB.MagicLadderData data = DB.DBManager.inst.DB_MagicLadder.Get(PlayerData.inst.uid);
        if (data != null)
        {
            // True only when neither the season refresh time nor the last daily time falls on
            // today's server date.
            return !NetServerTime.inst.IsToday(data.SeasonRefreshTime) && !NetServerTime.inst.IsToday(data.LastDailyTime);
        }

        return false;
    }

    bool IsResourcesClaimable()
    {
        DB.MagicLadderData data = DB.DBManager.inst.DB_MagicLadder.Get(PlayerData.inst.uid);
        if (data != null)
        {
            return data.HasClaimableRes;
        }

        return false;
    }

    void SetVFX()
    {
        if (null == vfx)
        {
            // Loaded only while no effect exists. If loading yields nothing, vfx stays null and
            // the next tick tries again.
            vfx = AssetManager.Instance.HandyLoad(VFX_PATH, typeof(GameObject)) as GameObject;
            if (vfx)
            {
                // vfx first holds the loaded prefab and is then replaced by its instance, so only
                // the instance is ever destroyed.
                vfx = GameObject.Instantiate(vfx);
                RenderUtils.SetSortingLayer(vfx, SortingLayerDefination.CityBuildingDeocration, true);
                vfx.transform.parent = vfxRoot;
                vfx.transform.localPosition = Vector3.zero;
                vfx.transform.localScale = Vector3.one;
            }
        }
    }

    void DeleteVFX()
    {
        if (null != vfx)
        {
            GameObject.Destroy(vfx);
            // Reset so that a later SetVFX spawns a fresh effect.
            vfx = null;
        }
    }
}
