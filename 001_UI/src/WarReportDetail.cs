/*
 * Shows a battle report's troops in two tables, attacker and defender, with one SoldierInfo row
 * per soldier entry. OnShow hides the template and then fills each side. Fill walks that side's
 * dictionary by player, then troop type, then soldier. For each soldier it spawns a template copy
 * under the table, seeds it and keeps it in _pool. OnHide hands every pooled row back to
 * PrefabManagerEx and empties the pool, so each show starts from freshly spawned rows.
 */
using System.Collections;
using System.Collections.Generic;
using UI;
using UnityEngine;

/// <summary>
/// The troop detail of a battle report: each player of the attacker's and the defender's side
/// with their troops, one line per troop.
/// </summary>
public class WarReportDetail : Popup
{
    public class Parameter : Popup.PopupParameter
    {
        public Dictionary<string, Dictionary<string, List<SoldierInfo.Data>>> pattackertroopdetail;
        public Dictionary<string, Dictionary<string, List<SoldierInfo.Data>>> pdefendertroopdetail;
        public Dictionary<string, Hashtable> pattackerdragon;
        public Dictionary<string, Hashtable> pdefenderdragon;
        public Dictionary<string, List<Hashtable>> pattackerlegend;
        public Dictionary<string, List<Hashtable>> pdefenderlegend;
        public bool showLegend;
    }

    public UITable attackerTable;
    public UITable defenderTable;
    public SoldierInfo template;

    private List<GameObject> _pool = new List<GameObject>();

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        var param = orgParam as Parameter;
        // Hidden before the null check, so the template never shows as a row of its own, even when
        // no data comes.
        template.gameObject.SetActive(false);
        if (param == null)
            return;
        Fill(attackerTable, param.pattackertroopdetail);
        Fill(defenderTable, param.pdefendertroopdetail);
    }

    private void Fill(UITable table, Dictionary<string, Dictionary<string, List<SoldierInfo.Data>>> detail)
    {
        if (detail == null)
            return;
        foreach (var player in detail)
        {
            foreach (var type in player.Value)
            {
                foreach (var soldier in type.Value)
                {
                    GameObject row = PrefabManagerEx.Instance.Spawn(template.gameObject, table.transform);
                    row.SetActive(true);
                    row.GetComponent<SoldierInfo>().SeedData(soldier);
                    _pool.Add(row);
                }
            }
        }
        // Laid out once, after all of this side's rows are in; a null detail returns before this.
        table.Reposition();
    }

    public override void OnHide(UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);
        foreach (var row in _pool)
        {
            row.transform.parent = null;
            PrefabManagerEx.Instance.Destroy(row);
        }
        // Emptied so a later hide does not destroy the same rows again.
        _pool.Clear();
    }
}
