/*
 * Shows a banner HUD for an alliance 1v1 monster with a countdown until it escapes. OnShow reads
 * the tile data from the parameter, stores its location and creation time, fills the name, the
 * time text and the bar, then subscribes OnSecondTick to the once-a-second event. OnSecondTick
 * recomputes the remaining time from the stored creation time and hides the HUD once it reaches
 * zero, and OnHide unsubscribes. OnButtonClicked moves the map to the stored location.
 */
using UnityEngine;
using DB;
using UI;

public class Alliance1v1MonsterBannerHud : UI.Hud
{
    Alliance1v1MonsterBannerHud.Parameter param;

    Coordinate loc;

    long creattime;

    [SerializeField]
    Panel panel;

    [System.Serializable]
    protected class Panel
    {
        public UILabel monsterName;
        public UILabel bloodPercentage;
        public UILabel runTime;
        public UIProgressBar bloodBar;
    }

    public class Parameter : HUDPrarameter
    {
        public TileData data;
    }

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        param = orgParam as Alliance1v1MonsterBannerHud.Parameter;
        panel.runTime.gameObject.SetActive(false);
        // A zero creation time skips the location, name, bar and time setup, but the tick handler
        // is still subscribed.
        if (param.data.Create_Time == 0)
        {
            Oscillator.Instance.secondEvent += OnSecondTick;
            return;
        }
        loc = param.data.Location;
        creattime = param.data.Create_Time;
        long maxDisplayTime = ConfigManager.inst.DB_GameConfig.GetLongValue("alliance_1v1_mid_monster_exist_time", 0);

        long remainTime = param.data.Create_Time + maxDisplayTime - NetServerTime.inst.ServerTimestamp;

        // Hiding here does not end the method; the labels below are still filled.
        if (remainTime <= 0)
        {
            UIManager.inst.HideHud("Alliance1v1MonsterBannerHud");
        }
        Alliance1v1MonsterInfo monsterInfo = ConfigManager.inst.DB_Alliance1v1Monster.Get(param.data.ResourceId);

        if (monsterInfo == null)
        {
            return;
        }

        panel.bloodPercentage.text = Utils.XLAT("event_alliance_fight_monster_escape_time", new object[] { "0", Utils.FormatTime(remainTime, false, false, true) });
        panel.monsterName.text = Utils.XLAT("event_alliance_fight_monster_appear", new object[] { "0", monsterInfo.LocName });
        // The bar shows the fraction of the lifetime left: created at 1000 with a 600 lifetime and
        // server time 1300 gives 300 left and a value of 0.5.
        float vlue = (float)remainTime / maxDisplayTime;
        panel.bloodBar.value = vlue;
        Oscillator.Instance.secondEvent += OnSecondTick;
    }

    public override void OnHide(UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);
        // Removes the handler added in OnShow so the ticks stop updating a hidden HUD.
        Oscillator.Instance.secondEvent -= OnSecondTick;
    }

    public void OnButtonClicked()
    {
        PVPSystem.Instance.Map.GotoLocation(loc, true);
    }

    void OnSecondTick(int delta)
    {
        long maxDisplayTime = ConfigManager.inst.DB_GameConfig.GetLongValue("alliance_1v1_mid_monster_exist_time", 0);

        long remainTime = creattime + maxDisplayTime - NetServerTime.inst.ServerTimestamp;
        panel.bloodPercentage.text = Utils.XLAT("event_alliance_fight_monster_escape_time", new object[] { "0", Utils.FormatTime(remainTime, false, false, true) });
        float vlue = (float)remainTime / maxDisplayTime;
        panel.bloodBar.value = vlue;
        if (remainTime <= 0)
        {
            UIManager.inst.HideHud("Alliance1v1MonsterBannerHud");
        }
    }
}
