/*
 * Fills two scrolling grids with item icons for one grading: daily rewards on the left and season
 * rewards on the right. InitTab shows the tab and builds icons from the selected grading's reward
 * lists; DisposeTab destroys them and hides it. Building only appends to the icon list, so callers
 * dispose before building again. Icons show an item tip on click, start a delayed tip on press and
 * stop it on release.
 */
using System.Collections.Generic;
using UnityEngine;


public class GradingRewardsTab : MonoBehaviour
{
    public UIScrollView _scrollViewLeft;
    public UIGrid _gridLeft;
    public GameObject _template;

    public UIScrollView _scrollViewRight;
    public UIGrid _gridRight;

    /// <summary>
    /// Grading whose rewards are shown; when it is null, UpdateUI builds nothing.
    /// </summary>
    private GradingItemRender _selected;

    /// <summary>
    /// Icons created in both grids, kept together so Dispose can destroy them in one pass.
    /// </summary>
    private List<Icon> _icons = new List<Icon>();


    public void InitTab(GradingItemRender selected)
    {
        gameObject.SetActive(true);
        _template.SetActive(false);
        _selected = selected;
        UpdateUI();
    }

    public void DisposeTab()
    {
        Dispose();
        gameObject.SetActive(false);
    }

    public void UpdateUI()
    {
        if (null != _selected)
        {
            UpdateDailyRewards();
            UpdateSeasonRewards();
        }
    }

    private void UpdateDailyRewards()
    {
        // Each reward supplies an item id and a count; every reward becomes one icon in the left
        // grid.
        var rewards = _selected.Data.magicLadderInfo.dailyRewards.GetRewards();
        for (int i = 0; i < rewards.Count; i++)
        {
            CreateRewards(rewards[i].internalID, rewards[i].value, _gridLeft, _scrollViewLeft);
        }
        // The grid lays out its new children on its next update, and the scroll view is moved back
        // to its start.
        _gridLeft.repositionNow = true;
        _scrollViewLeft.ResetPosition();
    }

    private void UpdateSeasonRewards()
    {
        var rewards = _selected.Data.magicLadderInfo.seasonRewards.GetRewards();
        for (int i = 0; i < rewards.Count; i++)
        {
            CreateRewards(rewards[i].internalID, rewards[i].value, _gridRight, _scrollViewRight);
        }
        _gridRight.repositionNow = true;
        _scrollViewRight.ResetPosition();
    }

    private void CreateRewards(long chestID, int chestCount, UIGrid grid, UIScrollView scrollView)
    {
        // Ids missing from the item table are skipped and produce no icon.
        var chestInfo = ConfigManager.inst.DB_Items.GetItem(chestID);
        
        if (null != chestInfo)
        {

            //CreateChestIcons
            List<IconData> iconDatas = new List<IconData>();
            // The count is the icon's only text, and the item id is stored as the icon's data so
            // the tip handlers can read it back.
            IconData chestData = new IconData(chestInfo.ImagePath, new string[] { chestCount.ToString() });
            chestData.Data = chestInfo.internalId;
            iconDatas.Add(chestData);
            CreateIcons(iconDatas, grid, scrollView);
        }
    }

    private void CreateIcons(List<IconData> datas, UIGrid grid, UIScrollView scrollView)
    {
        for (int i = 0; i < datas.Count; i++)
        {
            var go = GameObject.Instantiate(_template);
            go.transform.parent = grid.transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            go.SetActive(true);
            var icon = go.GetComponent<Icon>();
            // Icons with no data get the default background; icons from CreateRewards always carry
            // an id.
            if (null == datas[i].Data)
            {
                icon.LoadDefaultBackgroud();
            }
            // Linking the icon's drag component to the grid's scroll view lets a drag that starts
            // on an icon scroll the list.
            icon.GetComponentInChildren<UIDragScrollView>().scrollView = scrollView;
            icon.StopAutoFillName();
            icon.FeedData(datas[i]);
            icon.OnIconClickDelegate = OnIconClick;
            icon.OnIconPressDelegate = OnIconPress;
            icon.OnIconRelaseDelegate = OnIconRelease;
            icon.gameObject.SetActive(true);
            _icons.Add(icon);
        }
    }

    private void OnIconClick(Icon icon)
    {
        var data = icon.data as IconData;
        if (null != data)
        {
            if (data.Data != null)
            {
                // The stored data is unboxed as long, so it must have been boxed from a long
                // value.
                long id = (long)data.Data;
                Utils.ShowItemTip(id, icon.mBorder, 0L, 0L, 0);
            }
            
        }

    }

    private void OnIconPress(Icon icon)
    {
        var data = icon.data as IconData;
        if (null != data)
        {
            if (data.Data != null)
            {
                long id = (long)data.Data;
                // Pressing starts a delayed tip; OnIconRelease stops it.
                Utils.DelayShowTip(id, icon.mBorder);
            }

        }
    }

    private void OnIconRelease(Icon icon)
    {
        Utils.StopShowItemTip();
    }

    private void Dispose()
    {
        foreach (var icon in _icons)
        {
            icon.Dispose();
            GameObject.Destroy(icon.gameObject);
        }
        _icons.Clear();
    }
}
