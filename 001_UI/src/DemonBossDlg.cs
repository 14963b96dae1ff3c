/*
 * Shows the demon event dialog: one monster view for the snipe and one for the boss, a countdown
 * subtitle and how many boss items the player holds. Opening subscribes OnSecond to the
 * oscillator's per-second event, fills the countdown at once and then draws the rest. Closing
 * unsubscribes and hides both views.
 */
using UI;
using UnityEngine;

public class DemonBossDlg : Dialog
{
    [SerializeField]
    private DemonBossMonsterView _snipeView;

    [SerializeField]
    private DemonBossMonsterView _bossView;

    [SerializeField]
    private UILabel _labelSubtitle;

    [SerializeField]
    private UILabel _labelBossItemCount;

    public override void OnOpen(UIControler.UIParameter orgParam)
    {
        base.OnOpen(orgParam);
        AddEventHandler();

        // Fills the countdown right away so the subtitle isn't empty until the first tick arrives.
        OnSecond(0);
        UpdateUI();
    }

    public override void OnClose(UIControler.UIParameter orgParam)
    {
        base.OnClose(orgParam);
        RemoveEventHandler();

        _snipeView.Hide();
        _bossView.Hide();
    }

    private void AddEventHandler()
    {
        Oscillator.Instance.secondEvent += OnSecond;
    }

    private void RemoveEventHandler()
    {
        Oscillator.Instance.secondEvent -= OnSecond;
    }

    private void OnSecond(int time)
    {
        // Stays 0 when the snipe group has no ext data; otherwise it is end time minus server
        // time, e.g. 5000 - 4400 = 600.
        long remainTime = 0;
        var _extData = ActivityManager.Instance.demonSnipeActivityData.GetExtDataByGroupStr(DemonSnipeManager.Instance.DemonSnipeGroupStr);
        if (_extData != null)
        {
            remainTime = _extData.EndTime - NetServerTime.inst.ServerTimestamp;
        }
        _labelSubtitle.text = Utils.XLAT("event_prove_strength_count_down","0", Utils.FormatTime(remainTime, true, false, true));
    }

    private void UpdateUI()
    {
        _snipeView.Show(DemonBossMonsterView.MonsterType.DemonSnipe);
        _bossView.Show(DemonBossMonsterView.MonsterType.DemonBoss);

        _labelBossItemCount.text = string.Format("({0})", Utils.XLAT("id_own_num", "0", ItemBag.Instance.GetItemCount(DemonSnipeManager.Instance.CurDemonBossItemId)));
    }
}
