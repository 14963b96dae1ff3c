/*
 * Popup that lists stronghold stats for each level from 1 up to the configured maximum, with one
 * cloned row per level stacked downward from the row prefab's position. Each row gets that level's
 * two benefit values truncated to int. Earlier rows are destroyed first, so reopening the popup
 * does not duplicate them.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Security.Cryptography;
using DB;
using UI;

public class BuildingInfoStrongholdMoreInfo : Popup
{
    public GameObject mBuildingStatsItemPrefab;
    private List<GameObject> items = new List<GameObject>();

    private void ToShow()
    {
        float posY = mBuildingStatsItemPrefab.transform.localPosition.y;
        float height = mBuildingStatsItemPrefab.GetComponent<UIWidget>().height;

        foreach (var item in items)
        {
            GameObject.Destroy(item);
        }
        items.Clear();

        int maxLevel = ConfigManager.inst.DB_Building.GetMaxLevelByType("stronghold");
        for (int i = 1; i <= maxLevel; i++)
        {
            // Builds the per-level config id, e.g. stronghold_3 for level 3.
            string tmpBId = "stronghold" + "_" + i.ToString();
            BuildingInfo tmpBInfo = ConfigManager.inst.DB_Building.GetData(tmpBId);

            GameObject go = Utils.DuplicateGOB(mBuildingStatsItemPrefab);
            go.SetActive(true);
            Utils.SetLPY(go, posY);
            posY -= height;

            // The int casts drop any fractional part of the configured values.
            int v1 = (int)tmpBInfo.Benefit_Value_1;
            int v2 = (int)tmpBInfo.Benefit_Value_2;
            go.GetComponent<BuildInfoResourceStatItem>().SetDetails(v1.ToString(), v2, i);

            items.Add(go);
        }
    }

    public void OnBackBtnPressed()
    {
        UIManager.inst.CloseTopPopup();
    }

    public override void OnShow(UI.UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        ToShow();
    }
}
