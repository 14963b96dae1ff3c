/*
 * Highlighted alliance card that wraps a KingdomWarRankSlot at rank 0 and adds a battle tag and a
 * win reason. Both this card and the inner slot subscribe to the per-second tick. This card reruns
 * UpdateUI on every tick, so the continuous-hold time advances through _counter. ClearData
 * unsubscribes both.
 */
using System.Collections.Generic;
using UnityEngine;

public class KingdomWarRankSlotEx : MonoBehaviour
{
    [SerializeField] KingdomWarRankSlot _slot;
    [SerializeField] UILabel _labelWinReason;
    [SerializeField] GameObject _objNoContent;
    [SerializeField] UILabel _labelBattleTag;
    [SerializeField] UISprite _spriteBattleTag;

    WonderUtils.WonderWarOccupyTimeRankData _rankData;
    WonderUtils.WonderWarOccupyAllianceData _data;

    long _counter = 0;

    Dictionary<string, string> _keyParam = new Dictionary<string, string>();

    public void SetData(WonderUtils.WonderWarOccupyTimeRankData rankData, WonderUtils.WonderWarOccupyAllianceData data)
    {
        _data = data;
        _rankData = rankData;
        _counter = 0;

        // Removing before adding avoids a duplicate subscription on repeated SetData.
        Oscillator.Instance.secondEvent -= this.OnSecond;
        Oscillator.Instance.secondEvent += this.OnSecond;
        
        _slot.SetData(0, _rankData, _data);

        UpdateUI();
    }

    public void ClearData()
    {
        _slot.ClearData();
        Oscillator.Instance.secondEvent -= this.OnSecond;
    }

    private void UpdateUI()
    {
        // No data or an empty leader name counts as no occupier: the no-content object shows and
        // the win-reason parent is hidden.
        if (_data == null || string.IsNullOrEmpty(_data.leaderName))
        {
            // The tag is optional; _spriteBattleTag is used whenever the label is assigned.
            if (_labelBattleTag)
            {
                _labelBattleTag.text = Utils.XLAT("throne_battle_current");
                _spriteBattleTag.color = new Color32(253, 137, 0, 255);
            }

            NGUITools.SetActive(_objNoContent, true);
            NGUITools.SetActive(_labelWinReason.transform.parent.gameObject, false);
            return;
        }

        NGUITools.SetActive(_objNoContent, false);
        NGUITools.SetActive(_labelWinReason.transform.parent.gameObject, true);
        NGUITools.SetActive(_labelWinReason.gameObject, true);
        

        if (_labelBattleTag)
        {
            // The orange (253,137,0) tag marks an ongoing battle, and the yellow (253,225,0) tag
            // marks the holding alliance outside war.
            if (_rankData.underWar)
            {
               _labelBattleTag.text = Utils.XLAT("throne_battle_current");
                _spriteBattleTag.color = new Color32(253, 137, 0, 255);
            }
            else
            {
                _labelBattleTag.text = Utils.XLAT("throne_battle_current_alliance");
                _spriteBattleTag.color = new Color32(253, 225, 0, 255);
            }
        }

        // Win reasons are checked in priority order: holdingTime, then additionTime, then
        // holdDuration.
        if (_data.holdingTime > 0)
        {
            _keyParam.Clear();
            // Integer division truncates to whole hours before formatting: 9000 seconds gives 2,
            // shown as "2".
            _keyParam.Add("0", string.Format("{0:N1}", _data.holdingTime / 3600L).Replace(".0", string.Empty));
            _labelWinReason.text = I2.Loc.ScriptLocalization.GetWithPara("throne_battle_win_with_continue_time", _keyParam);
        }
        else if (_data.additionTime > 0)
        {
            _labelWinReason.text = Utils.XLAT("throne_battle_win_with_total_time");
        }
        else if (_data.holdDuration > 0)
        {
            _keyParam.Clear();
            // _counter advances only while this branch runs: with holdDuration 100 the label shows
            // 100, 101, 102 on successive ticks.
            _keyParam.Add("0", Utils.FormatTime(_data.holdDuration + _counter++, true, false, true));
            _labelWinReason.text = I2.Loc.ScriptLocalization.GetWithPara("throne_battle_continuous_occupy_time", _keyParam);
        }
        else
        {
            _labelWinReason.text = string.Empty; ;
        }
    }

    private void OnSecond(int time)
    {
        UpdateUI();
    }
}
