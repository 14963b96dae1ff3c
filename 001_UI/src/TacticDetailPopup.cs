/*
 * Popup showing a battle report's tactic comparison. OnShow stores the Parameter and runs Init.
 * Init puts the viewer's own side on the left and fills the header with both names and total
 * tactic levels. It then seeds the infantry, cavalry and ranged comparisons and stacks them
 * vertically by their measured heights.
 */
using UnityEngine;
using System.Collections.Generic;
using I2.Loc;

public class TacticDetailPopup : UI.Popup
{
    public class Parameter : UI.Popup.PopupParameter
    {
        public WarReportContent wrc;
    }

    public Icon header;
    
    public TacticCompare infantyCompare;
    public TacticCompare cavalryCompare;
    public TacticCompare rangedCompare;

    public GameObject rootAttacker;
    public GameObject rootDefender;

    /// <summary>
    /// The two root positions, captured on first use and sorted by x, so index 0 is the leftmost.
    /// </summary>
    protected List<Vector3> _allPosition;

    protected List<Vector3> AllPosition
    {
        get
        {
            if (_allPosition == null)
            {
                _allPosition = new List<Vector3>()
                {
                    rootAttacker.transform.localPosition,
                    rootDefender.transform.localPosition
                };
                _allPosition.Sort((a, b) => a.x.CompareTo(b.x));
            }
            return _allPosition;
        }
    }

    Parameter para;

    private void Init()
    {
        // The viewer counts as attacker when the report's attacker uid equals the player's uid as
        // text.
        bool isAttacker = para.wrc.attacker.uid == PlayerData.inst.uid.ToString();
        // Swapping the roots keeps the viewer's side on the left whether they attacked or
        // defended.
        rootAttacker.transform.localPosition = isAttacker ? AllPosition[0] : AllPosition[1];
        rootDefender.transform.localPosition = isAttacker ? AllPosition[1] : AllPosition[0];

        header.SetData(new string[] { Utils.XLAT(para.wrc.attacker.fullname), ScriptLocalization.GetWithMultyContents("battle_report_strategy_total_level", true, new string[] { para.wrc.attacker.tactics_detail != null ? para.wrc.attacker.tactics_detail.total_level.ToString() : "0" }) ,
                                      Utils.XLAT(para.wrc.defender.fullname), ScriptLocalization.GetWithMultyContents("battle_report_strategy_total_level", true, new string[] { para.wrc.defender.tactics_detail != null ? para.wrc.defender.tactics_detail.total_level.ToString() : "0" }) });

        // Seeding must come before the layout below, since each comparison's bounds grow with its
        // cloned rows.
        infantyCompare.SeedData(para.wrc, TacticCompare.TroopType.infanty, isAttacker);
        cavalryCompare.SeedData(para.wrc, TacticCompare.TroopType.cavalry, isAttacker);
        rangedCompare.SeedData(para.wrc, TacticCompare.TroopType.ranged, isAttacker);            

        var delta = NGUIMath.CalculateRelativeWidgetBounds(infantyCompare.transform).size.y;
        // Places cavalry one infantry-height below infantry, and ranged one cavalry-height below
        // cavalry. For example, infantry at y 0 with height 200 puts cavalry at -200.
        Utils.SetLPY(cavalryCompare.gameObject, infantyCompare.transform.localPosition.y - delta);

        delta = NGUIMath.CalculateRelativeWidgetBounds(cavalryCompare.transform).size.y;
        Utils.SetLPY(rangedCompare.gameObject, cavalryCompare.transform.localPosition.y - delta);
    }

    public override void OnShow(UI.UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        para = orgParam as Parameter;
        Init();
    }

    public override void OnHide(UI.UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);    
    }        
}
