/*
 * Confirms a tactics skill reset: shows the configured gold cost, enables reset only when the
 * player's gold covers it, and sends the reset request. The points spent are captured at open,
 * before the server clears them. When the resetSkill response arrives, the popup closes and its
 * toast reports how many points came back.
 */
using UnityEngine;
using UI;
using DB;

public class TacticsSkillResetPopup : Popup
{
    [SerializeField] UILabel _goldCount;
    [SerializeField] UIButton _resetButton;

    long _tacticsPointBeforeReset;

    public override void OnOpen(UIControler.UIParameter orgParam)
    {
        base.OnOpen(orgParam);
        _tacticsPointBeforeReset = TacticsPayload.Instance.GetTacticsPointTotalUsed();

        AddEventHandler();
        UpdateUI();
    }

    public override void OnClose(UIControler.UIParameter orgParam)
    {
        base.OnClose(orgParam);

        RemoveEventHandler();
    }

    #region Button Handler
    public void OnCloseClick()
    {
        UIManager.inst.ClosePopup(ID);
    }

    public void OnResetClick()
    {
        TacticsPayload.Instance.ResetTacticsSkill();
    }
    #endregion

    void AddEventHandler()
    {
        MessageHub.inst.GetPortByAction("Tactics:resetSkill").AddEvent(OnTacticsReset);
    }

    void RemoveEventHandler()
    {
        MessageHub.inst.GetPortByAction("Tactics:resetSkill").RemoveEvent(OnTacticsReset);
    }

    void OnTacticsReset(object data)
    {
        OnCloseClick();
        UIManager.inst.toast.Show(Utils.XLAT("toast_kings_secret_reset_complete", "0", _tacticsPointBeforeReset), null, 3f, true);
    }

    void UpdateUI()
    {
        // A missing config key gives a cost of 0, which any gold balance covers.
        long goldNeedForReset = ConfigManager.inst.DB_GameConfig.GetLongValue("army_skill_reset_gold_need", 0);
        _goldCount.text = goldNeedForReset.ToString();
        _resetButton.isEnabled = PlayerData.inst.userData.currency.gold >= goldNeedForReset;
    }
}
