/*
 * Shows a popup listing the possible rewards of one golden box reward group. OnOpen takes the
 * group from its Parameter, loads that group's drop entries, keeps only entries whose showLocation
 * is 0, sorts them and calls UpdateUI. UpdateUI spawns one pooled item component per entry and
 * fills it from the item table. Closing or finalizing clears the entry list, and the close button
 * asks UIManager to close this popup.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using DB;
using UI;

public class GBRandomRewardPopup : Popup   
{
    /// <summary>
    /// Pooled item components reused across openings; GetSpawnCount resizes it to the entry count.
    /// </summary>
    private List<ItemStaticInfoComponent> m_ItemList = new List<ItemStaticInfoComponent>();
    public UIScrollView m_ScrollView;
    public UIGrid m_Grid;

    [SerializeField]private PrefabPool m_pool;

    public class Parameter : PopupParameter
    {
        public string rewardGroup;
    }

    /// <summary>
    /// Filtered, sorted drop entries for the current group; null until the first OnOpen.
    /// </summary>
    private List<GoldenBoxDropInfo> m_Items = null;

    private string m_rewardGroup;

    public override void OnOpen(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);

        Parameter parameter = orgParam as Parameter;

        m_rewardGroup = parameter.rewardGroup;

        // FindAll returns a new list, so the config's own list is left as it was when the filter
        // below runs.
        m_Items = ConfigManager.inst.DB_GoldenBoxDrop.GetInfoListByRewardGroup(m_rewardGroup);
        m_Items = m_Items.FindAll((GoldenBoxDropInfo e) => {
            return 0 == e.showLocation;
        });

        m_Items.Sort(OnCustomSort);

        UpdateUI();
    }

    public override void OnClose(UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);

        ClearData();
    }

    public override void OnFinalize(UIControler.UIParameter orgParam = null)
    {
        base.OnFinalize(orgParam);

        ClearData();
    }

    private void UpdateUI()
    {
		// The grid is hidden when the filter leaves no entries, and the pool is not touched in
		// that case.
		NGUITools.SetActive(m_Grid.gameObject, m_Items.Count > 0);
		if (m_Items.Count > 0)
		{
			m_pool.GetSpawnCount<ItemStaticInfoComponent>(m_Items.Count, ref m_ItemList);
			for(int i = 0; i < m_Items.Count; ++i)
            {
                ItemStaticInfo info = ConfigManager.inst.DB_Items.GetItem(m_Items[i].itemInternalId);

                // Entries whose item id is not in the item table are skipped, so that spawned slot
                // gets no new SetData call.
                if (info == null)
                    continue;

                m_ItemList[i].SetData(info, m_Items[i].rewardNum, null);
			}
		}

        // Repositioning and resetting the scroll view run even when the list is empty.
        m_Grid.Reposition();
        m_ScrollView.ResetPosition();
    }

    /// <summary>
    /// Orders entries by the difference of the two values that DatabaseTools.UpdateData writes from
    /// each entry's ID, giving ascending order of those values.
    /// </summary>
    private int OnCustomSort(GoldenBoxDropInfo x, GoldenBoxDropInfo y)
    {
        int x_Id = 0;
        int y_Id = 1;

        DatabaseTools.UpdateData(x.ID, ref x_Id);
        DatabaseTools.UpdateData(y.ID, ref y_Id);

        return x_Id - y_Id;
    }

    private void ClearData()
    {
        if( m_Items != null )
        {
            m_Items.Clear();
        }
    }

    public void OnClosePopupPressed()
    {
        UIManager.inst.ClosePopup(ID);
    }
}
