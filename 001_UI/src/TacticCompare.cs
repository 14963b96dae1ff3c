/*
 * Builds one troop-type row of a battle report's tactic comparison: a header with each side's
 * summed tactic levels, and two columns of skill rows with up or down arrows. SeedData picks the
 * infantry, cavalry or ranged dictionaries of the attacker and defender, then pads each so both
 * sides share the same skill IDs. It clones the leftInfo or rightInfo template once per skill and
 * stacks the clones downward by the template's height. At the end the templates are hidden and the
 * backgrounds are sized to the row count.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using I2.Loc;


public class TacticCompare : MonoBehaviour {
    public Icon header;
    public TacticInfo leftInfo;
    public TacticInfo rightInfo;
    public UISprite bg1;
    public UISprite bg2;
    public UILabel    noTactic;
    public GameObject tacticGroup;
    
    public enum TroopType
    {
        infanty,
        cavalry,
        ranged
    };

    /// <summary>
    /// isAttacker says whether the viewer is the attacker. It decides whose total leads the header
    /// and which template each column clones. Each call adds rows under the templates' parent.
    /// </summary>
    public void SeedData(WarReportContent content, TroopType type, bool isAttacker)
    {
        Dictionary<string,long> leftList = new Dictionary<string, long>();
        Dictionary<string, long> rightList = new Dictionary<string, long>();

        string title;
        var attackerTacticDetail = content.attacker.tactics_detail;
        var defenderTacticDetail = content.defender.tactics_detail;
        
        if (type == TroopType.infanty)
        {
            // A side without tactics_detail keeps the empty dictionary created above, so the
            // padding and the loops still run.
            leftList = attackerTacticDetail != null ? attackerTacticDetail.infantry : leftList;
            rightList = defenderTacticDetail != null ? defenderTacticDetail.infantry : rightList;
            title = ScriptLocalization.Get("id_infantry_name", true);

            long left = 0;
            long right = 0;
            // Both totals stay 0 unless both sides have details; the viewer's own total comes
            // first.
            if (attackerTacticDetail != null && defenderTacticDetail != null)
            {
                left = isAttacker ? attackerTacticDetail.infantryTotal : defenderTacticDetail.infantryTotal;
                right = isAttacker ? defenderTacticDetail.infantryTotal : attackerTacticDetail.infantryTotal;
            }
            header.SetData(new string[] { ScriptLocalization.Get("id_infantry_name", true) + ScriptLocalization.GetWithMultyContents("battle_report_troops_level", true, new string[] { left.ToString() }),
                                          ScriptLocalization.Get("id_infantry_name", true) + ScriptLocalization.GetWithMultyContents("battle_report_troops_level", true, new string[] { right.ToString() })});                    
            
            
        }
        else if (type == TroopType.cavalry)
        {
            leftList = attackerTacticDetail != null ? attackerTacticDetail.cavalry : leftList;
            rightList = defenderTacticDetail != null ? defenderTacticDetail.cavalry : rightList;
            title = ScriptLocalization.Get("id_cavalry_name", true);

            long left = 0;
            long right = 0;
            if (attackerTacticDetail != null && defenderTacticDetail != null)
            {
                left = isAttacker ? attackerTacticDetail.cavalryTotal : defenderTacticDetail.cavalryTotal;
                right = isAttacker ? defenderTacticDetail.cavalryTotal : attackerTacticDetail.cavalryTotal;
            }
            header.SetData(new string[] { ScriptLocalization.Get("id_cavalry_name", true) + ScriptLocalization.GetWithMultyContents("battle_report_troops_level", true, new string[] { left.ToString() }),
                                          ScriptLocalization.Get("id_cavalry_name", true) + ScriptLocalization.GetWithMultyContents("battle_report_troops_level", true, new string[] { right.ToString() })});                    
        }
        else
        {
            leftList = attackerTacticDetail != null ? attackerTacticDetail.ranged : leftList;
            rightList = defenderTacticDetail != null ? defenderTacticDetail.ranged : rightList;
            title = ScriptLocalization.Get("id_range_name", true);
        
            long left = 0;
            long right = 0;
            if (attackerTacticDetail != null && defenderTacticDetail != null)
            {
                left = isAttacker ? attackerTacticDetail.rangedTotal : defenderTacticDetail.rangedTotal;
                right = isAttacker ? defenderTacticDetail.rangedTotal : attackerTacticDetail.rangedTotal;
            }
            header.SetData(new string[] { ScriptLocalization.Get("id_range_name", true) + ScriptLocalization.GetWithMultyContents("battle_report_troops_level", true, new string[] { left.ToString() }),
                                          ScriptLocalization.Get("id_range_name", true) + ScriptLocalization.GetWithMultyContents("battle_report_troops_level", true, new string[] { right.ToString() })});
        }

        // The no-tactic label shows only when neither side has any skill for this troop type.
        if (leftList.Count == 0 && rightList.Count == 0)
        {
            noTactic.text = ScriptLocalization.GetWithMultyContents("battle_report_no_strategy_either", true, new string[] { title });
            noTactic.gameObject.SetActive(true);
            tacticGroup.SetActive(false);
        }
        else
        {
            noTactic.gameObject.SetActive(false);
            tacticGroup.SetActive(true);
        }

        // Adds each missing skill with level 0 so both columns have the same keys. When a side had
        // details, these entries go into the report's own dictionaries.
        foreach (var item in leftList)
        {
            if (!rightList.ContainsKey(item.Key))
                rightList.Add(item.Key, 0);
        }

        foreach (var item in rightList)
        {
            if (!leftList.ContainsKey(item.Key))
                leftList.Add(item.Key, 0);
        }

        // Row spacing is the height of the template's widget bounds. Starting one step above the
        // template puts the first row where the template sits: a template at y 0 with height 40
        // places rows at 0, -40 and -80.
        var delta = NGUIMath.CalculateRelativeWidgetBounds(leftInfo.transform).size.y;
        float start = leftInfo.transform.localPosition.y + delta;

        // Keys are ordered as strings, so skill 10 comes before skill 9.
        foreach (var item in leftList.OrderBy( k => k.Key))
        {
            long skillID = 0;
            // Keys that are not numbers, or that have no skill config, get no row but still count
            // toward the background height.
            if (!long.TryParse(item.Key, out skillID))
                continue;

						ArmySkillInfo info = ConfigManager.inst.DB_ArmySkill.Get(skillID);
            if (info == null)
                continue;
            
            // Clones the left template when the viewer is the attacker and the right one
            // otherwise, placing the clone under the left template's parent.
            var temp = Utils.DuplicateGOB(isAttacker ? leftInfo.gameObject : rightInfo.gameObject, leftInfo.transform.parent, true).GetComponent<TacticInfo>();
            temp.name.SetData(new string[] { info.SkillName, ScriptLocalization.GetWithMultyContents("battle_report_troops_level", true, new string[] { item.Value.ToString() }) });
            if (rightList.ContainsKey(item.Key))
                temp.SetHigherArrow(item.Value > rightList[item.Key], isAttacker && item.Value != rightList[item.Key]);

            start -= delta;
            Utils.SetLPY(temp.gameObject, start);
        }

        start = rightInfo.transform.localPosition.y + delta;
        foreach (var item in rightList.OrderBy(k => k.Key))
        {
            long skillID = 0;
            if (!long.TryParse(item.Key, out skillID))
                continue;

						ArmySkillInfo info = ConfigManager.inst.DB_ArmySkill.Get(skillID);
            if (info == null)
                continue;
            var temp = Utils.DuplicateGOB(isAttacker ? rightInfo.gameObject : leftInfo.gameObject, rightInfo.transform.parent, true).GetComponent<TacticInfo>();
            temp.name.SetData(new string[] { info.SkillName, ScriptLocalization.GetWithMultyContents("battle_report_troops_level", true, new string[] { item.Value.ToString() }) });
            if (leftList.ContainsKey(item.Key))
                temp.SetHigherArrow(item.Value > leftList[item.Key], !isAttacker && item.Value != leftList[item.Key]);

            start -= delta;
            Utils.SetLPY(temp.gameObject, start);
        }
        // After padding, both dictionaries hold the same keys, so the left count covers both
        // columns. For example, 3 skills with a row height of 40 give 3 × 40 + 50 = 170.
        bg1.height = bg2.height = (int)(leftList.Count * delta) + 50;
        leftInfo.gameObject.SetActive(false);
        rightInfo.gameObject.SetActive(false);
    }
}
