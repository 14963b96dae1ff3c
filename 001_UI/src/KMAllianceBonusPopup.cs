/*
 * Popup that lists every alliance level from the config table as KMAllianceBonusItem rows. OnShow
 * hides the template and then calls UpdateUI. UpdateUI destroys the rows from the previous build,
 * clones the template once per level under the grid, and lays the grid out again.
 */
using System.Collections.Generic;
using DB;
using UI;
using UnityEngine;

public class KMAllianceBonusPopup : Popup
{
    [SerializeField] private UIScrollView _scrollView;
    [SerializeField] private UIGrid _grid;
    [SerializeField] private KMAllianceBonusItem _allianceBonusItem;

    private List<KMAllianceBonusItem> _allAllianceBonusItem = new List<KMAllianceBonusItem>();
    
    public override void OnShow(UIControler.UIParameter orgParam = null)
    {
        base.OnShow(orgParam);
        // The hidden template stays available as the source for cloning, and each clone is
        // switched on after AddChild.
        _allianceBonusItem.gameObject.SetActive(false);
        UpdateUI();
    }

    private void UpdateUI()
    {
        foreach (KMAllianceBonusItem item in _allAllianceBonusItem)
        {
            // The Unity null check skips rows that were already destroyed elsewhere.
            if (item)
            {
                Destroy(item.gameObject);
            }
        }
        _allAllianceBonusItem.Clear();
        List<KDActivityAllianceLevelInfo> allianceLevelInfos = ConfigManager.inst.DB_KDActivityAllianceLevel.InfoList;
        for (int i = 0; i < allianceLevelInfos.Count; i++)
        {
            KDActivityAllianceLevelInfo allianceLevelInfo = allianceLevelInfos[i];
            GameObject obj = NGUITools.AddChild(_grid.gameObject, _allianceBonusItem.gameObject);
            obj.SetActive(true);
            KMAllianceBonusItem bonusItem = obj.GetComponent<KMAllianceBonusItem>();
            // Even indices get highlight true, so rows 0, 2 and 4 use one background and rows 1, 3
            // and 5 use the other.
            bonusItem.SetData(allianceLevelInfo, i % 2 == 0);
            _allAllianceBonusItem.Add(bonusItem);
        }
        // Reposition runs only after all rows exist, so the grid lays them out in one pass. The
        // scroll view is then reset to its start.
        _grid.Reposition();
        _scrollView.ResetPosition();
    }

    public void OnButtonCloseClicked()
    {
        UIManager.inst.ClosePopup(ID);
    }
}
