/*
 * Lower ranked list of alliances by occupation time. Show stores the rank data and rebuilds the
 * list. It returns existing slots to the pool, spawns one KingdomWarRankSlot per alliance entry
 * ranked from 1, then repositions the table and resets the scroll view. Hide only clears the
 * slots.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class KingdomWarRankBottomView : MonoBehaviour
{
    [SerializeField] UIScrollView _scrollView;
    [SerializeField] UITable _table;
    [SerializeField] GameObject _itemPrefab;

    WonderUtils.WonderWarOccupyTimeRankData _rankData;

    Dictionary<long, KingdomWarRankSlot> _itemDict = new Dictionary<long, KingdomWarRankSlot>();
    GameObjectPool _itemPool = new GameObjectPool();

    public void Show(WonderUtils.WonderWarOccupyTimeRankData rankData)
    {
        _rankData = rankData;

        // The template is deactivated so it never appears as an extra row.
        _itemPrefab.SetActive(false);
        UpdateUI();
    }

    public void Hide()
    {
        ClearData();
    }

    private void ClearData()
    {
        foreach (var pair in _itemDict)
        {
            // Stops the slot's per-second updates before its object goes back to the pool.
            pair.Value.ClearData();
            var obj = pair.Value.gameObject;
            obj.SetActive(false);
            _itemPool.Release(obj);
        }
        _itemDict.Clear();
        _itemPool.Clear();
    }

    private void Reposition()
    {
        _table.repositionNow = true;
        _table.Reposition();
        _scrollView.ResetPosition();
    }

    private KingdomWarRankSlot GenerateSlot()
    {
        _itemPool.Initialize(_itemPrefab, _table.gameObject);
        var item = _itemPool.AddChild(_table.gameObject);
        item.SetActive(true);
        var slot = item.GetComponent<KingdomWarRankSlot>();

        return slot;
    }

    private void UpdateUI()
    {
        // With null data the method returns before ClearData, so earlier rows stay on screen.
        if (_rankData == null)
        {
            return;
        }

        ClearData();

        for (int i = 0; i < _rankData.occupyAllianceRankData.Count; i++)
        {
            KingdomWarRankSlot slot = GenerateSlot();

            // Ranks are one-based: entry 0 is shown as rank 1.
            slot.SetData(i + 1, _rankData, _rankData.occupyAllianceRankData[i]);
            // Keys are zero-based list indices.
            _itemDict.Add(i, slot);
        }

        Reposition();
    }
}
