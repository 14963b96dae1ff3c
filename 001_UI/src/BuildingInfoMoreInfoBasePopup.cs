/*
 * Lists a building type's benefits level by level, rebuilding its rows on every show: rows from
 * the last show are destroyed, then the hidden row template is cloned once for each level that has
 * a config row.
 */
using System.Collections.Generic;
using UnityEngine;
using UI;

/// <summary>
/// A building's benefits at each of its levels: a row a level (level, Benefit_Value_1,
/// Benefit_Value_2), stacked down from the row template.
/// </summary>
public class BuildingInfoMoreInfoBasePopup : Popup
{
    public class Parameter : PopupParameter
    {
        public BuildingInfo info;
    }

    public UILabel mTitle;
    public GameObject mBuildingStatsItemPrefab;

    private readonly List<GameObject> _items = new List<GameObject>();

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        Parameter param = orgParam as Parameter;
        // Old rows go first, even when the new parameter is empty, so showing again never leaves
        // duplicate rows behind.
        foreach (GameObject item in _items)
            Destroy(item);
        _items.Clear();
        if (param == null || param.info == null)
            return;
        mTitle.text = Utils.XLAT(param.info.Building_LOC_ID);
        // Rows start at the template's own y and step down by its widget height. Example: template
        // at y 100 with height 40 gives rows at 100, 60, 20; without a UIWidget the step is 0 and
        // rows overlap.
        float posY = mBuildingStatsItemPrefab.transform.localPosition.y;
        UIWidget widget = mBuildingStatsItemPrefab.GetComponent<UIWidget>();
        float height = widget == null ? 0 : widget.height;
        int maxLevel = ConfigManager.inst.DB_Building.GetMaxLevelByType(param.info.Type);
        for (int i = 1; i <= maxLevel; i++)
        {
            BuildingInfo info = ConfigManager.inst.DB_Building.GetData(param.info.Type, i);
            // A level with no row is skipped and leaves no gap.
            if (info == null)
                continue;
            GameObject go = Utils.DuplicateGOB(mBuildingStatsItemPrefab);
            go.SetActive(true);
            Utils.SetLPY(go, posY);
            posY -= height;
            // The casts to long drop fractions, so 12.7 shows as 12 before thousands grouping.
            go.GetComponent<LabelBinder>().SetLabels(i.ToString(),
                Utils.FormatThousands(((long)info.Benefit_Value_1).ToString()),
                Utils.FormatThousands(((long)info.Benefit_Value_2).ToString()));
            _items.Add(go);
        }
    }

    public void OnBackBtnPressed()
    {
        UIManager.inst.ClosePopup(ID);
    }
}
