/*
 * Shows a popup list of rank entries, one pooled container per entry of the list passed in the
 * parameter. OnShow stores the list, sets up the pool from a hidden prefab and builds the list,
 * and OnHide returns every container to the pool. UpdateUI always clears before building, so
 * showing the popup again does not stack entries.
 */
using System.Collections.Generic;
using UnityEngine;
using UI;

public class Alliance1v1PersonRankPopup : UI.Popup
{
    #region -Params-

    public class Parameter : UI.Popup.PopupParameter
    {
        public List<KeyValuePair<int, List<PitExplorePayload.PitRankDataWithTime>>> rankDataList;
    }

    #endregion

    #region -Fields-

    [SerializeField] private UIScrollView _scrollView;
    [SerializeField] private UIGrid _grid;
    [SerializeField] private GameObject _itemPrefab;
    [SerializeField] private GameObject _itemRoot;
    [SerializeField] private UILabel _noHistoryHint;

    private List<KeyValuePair<int, List<PitExplorePayload.PitRankDataWithTime>>> _rankDataList;

    /// <summary>
    /// Containers are keyed by their index in the list, not by the int key of each pair, so
    /// ClearData can return each one to the pool.
    /// </summary>
    private Dictionary<int, PitExploreRankContainer> _itemDict =
        new Dictionary<int, PitExploreRankContainer>();

    private GameObjectPool _itemPool = new GameObjectPool();

    #endregion

    #region -Methods-
    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        _itemPrefab.SetActive(false);
        Parameter param = orgParam as Parameter;
        if (param != null)
        {
            // Without a parameter, the list from the previous show is reused.
            _rankDataList = param.rankDataList;
        }
        _itemPool.Initialize(_itemPrefab, _itemRoot);
        UpdateUI();
    }

    public override void OnHide(UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);
        ClearData();
    }

    public void OnCloseBtnPressed()
    {
        UIManager.inst.ClosePopup(ID);
    }

    private void UpdateUI()
    {
        ClearData();

        // A null or empty list builds nothing and shows the no-history hint instead.
        if (_rankDataList != null && _rankDataList.Count > 0)
        {
            
            for (int index = 0; index < _rankDataList.Count; index++)
            {
                var item = CreateItemRenderer(_rankDataList[index].Value);
                _itemDict.Add(index, item);
            }
            NGUITools.SetActive(_noHistoryHint.gameObject, false);
        }
        else
        {
            NGUITools.SetActive(_noHistoryHint.gameObject, true);
        }
        Reposition();
    }

    private void ClearData()
    {
        foreach (var item in _itemDict)
        {
            item.Value.ClearData();
            var go = item.Value.gameObject;
            go.SetActive(false);
            // Each container is released before the pool itself is cleared.
            _itemPool.Release(go);
        }
        _itemDict.Clear();
        _itemPool.Clear();
    }

    private void Reposition()
    {
        // Runs after every rebuild, including an empty one, so the grid and the scroll view match
        // the new item count.
        _grid.repositionNow = true;
        _grid.Reposition();
        _scrollView.ResetPosition();
        _scrollView.gameObject.SetActive(false);
        _scrollView.gameObject.SetActive(true);
    }

    private PitExploreRankContainer CreateItemRenderer(List<PitExplorePayload.PitRankDataWithTime> rankInfoList)
    {
        var go = _itemPool.AddChild(_grid.gameObject);
        go.SetActive(true);
        var item = go.GetComponent<PitExploreRankContainer>();
        item.SetData(rankInfoList);
        return item;
    }

    #endregion
}
