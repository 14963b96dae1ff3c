/*
 * Fills one row of the player history list for a monster type: icon, name, best fully cleared wave
 * and an outcome label.
 */
using System.Collections.Generic;
using UnityEngine;

public class DemonInvasionPlayerHistoryItem : MonoBehaviour
{
    [SerializeField]
    private UITexture _textureMonsterIcon;

    [SerializeField]
    private UILabel _labelMonsterName;

    [SerializeField]
    private UILabel _labelMaxWave;

    [SerializeField]
    private UILabel _labelStatus;

    public void SetData(DemonInvadeMonsterTypeInfo monsterTypeInfo, DemonInvadeGroupInfo groupInfo, long maxCompleteWave, long wave, long damage)
    {
        BuilderFactory.Instance.HandyBuild(_textureMonsterIcon, monsterTypeInfo.MonsterIconPath, null);
        _labelMonsterName.text = monsterTypeInfo.LocName;
        long maxWaveCount = ConfigManager.inst.DB_demonInvadeMain.GetMaxWaveCount(groupInfo.internalId);
        // Built once and used by both labels below for the empty case, in grey.
        var _noRecordStr = ColorConstant.FormatWithColor(I2.Loc.ScriptLocalization.Get("event_demon_battle_history_no_record"), ColorConstant.Grey);
        if(maxCompleteWave == 0)
        {
            _labelMaxWave.text = _noRecordStr;
        }
        else
        {
            _labelMaxWave.text = I2.Loc.ScriptLocalization.GetWithPara("event_demon_battle_history_wave_num",
                new Dictionary<string, string>()
                {
                    {"0", maxCompleteWave.ToString() }
                });
        }
        
        // Checked first: once the best cleared wave reaches the group's wave count, e.g. 10 of 10,
        // the row reads as a success whatever wave holds.
        if(maxCompleteWave >= maxWaveCount)
        {
            _labelStatus.text = ColorConstant.FormatWithColor(I2.Loc.ScriptLocalization.Get("event_demon_battle_history_defend_success"), ColorConstant.Blue);
        }
        else if (wave == 0)
        {
            _labelStatus.text = _noRecordStr;
        }
        else
        {
            // Failure text takes the wave and the damage with a percent sign appended to the raw
            // value, e.g. wave 5 and damage 37 give "5" and "37%", drawn in red.
            var str = I2.Loc.ScriptLocalization.GetWithPara("event_demon_battle_history_defend_fail", new Dictionary<string, string>()
            {
                { "0", wave.ToString() },
                { "1", string.Format("{0}%", damage) }
            });

            _labelStatus.text = ColorConstant.FormatWithColor(str, ColorConstant.Red);
        }
    }
}
