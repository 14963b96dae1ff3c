/*
 * Pages through help nodes one at a time. Only the node at _curIndex is active, and the left and
 * right arrows are hidden at the first and last node. Below the nodes is a row of at most five
 * dots built from a prefab, and the dot at the current index modulo five is lit. Show clears the
 * old dots, returns to the first node, rebuilds and lights the dots, and starts any child
 * UniWebviewAutoPlay.
 */
using UnityEngine;
using System.Collections.Generic;

public class HelpSeriesView : MonoBehaviour
{
    [SerializeField] private GameObject _itemPrefab;
    [SerializeField] private UIGrid _grid;
    [SerializeField] private GameObject _objLeft;
    [SerializeField] private GameObject _objRight;
    [SerializeField] private Transform[] _transNodeArray;

    private int _curIndex;
    private TemplateAutoGenerator _autoGenerator;
    private Dictionary<long, TemplateBaseUI> _uiSlotDict;

    /// <summary>
    /// Caps the dot count. With 8 nodes, index 5 lights dot 0, because 5 % 5 = 0.
    /// </summary>
    private const int MAX_POINT_COUNT = 5;

    protected int TotalNodeCount
    {
        get
        {
            if (_transNodeArray != null)
            {
                return _transNodeArray.Length;
            }
            return 0;
        }
    }

    public void Show()
    {
        // Clears the dots from a previous Show before UpdatePointUI builds new ones.
        Hide();

        UpdateUI(0);
        UpdatePointUI();
        UpdatePointStatus();
        CheckWifiStatus();
    }

    public void Hide()
    {
        if (_autoGenerator != null)
        {
            _autoGenerator.Clear();
        }
    }

    // Event
    public void OnLeftArrowClicked()
    {
        // No bounds check is done here; UpdateUI hides the left arrow at index 0, so it cannot be
        // clicked there.
        _curIndex--;
        UpdateUI();
    }

    // Event
    public void OnRightArrowClicked()
    {
        _curIndex++;
        UpdateUI();
    }

    private void UpdateUI(int index = -1)
    {
        // A negative index keeps _curIndex; Show passes 0 to restart from the first node.
        int i = index >= 0 ? index : _curIndex;
        _curIndex = i;

        NGUITools.SetActive(_objLeft, i > 0);
        // For example, with 3 nodes and i = 2, the left arrow shows and the right arrow hides,
        // because 2 < 2 is false.
        NGUITools.SetActive(_objRight, i < TotalNodeCount - 1);

        for (int j = 0; j < TotalNodeCount; j++)
        {
            NGUITools.SetActive(_transNodeArray[j].gameObject, j == i);
        }

        UpdatePointStatus();
    }

    private void UpdatePointUI()
    {
        if (_itemPrefab == null) return;
        _itemPrefab.SetActive(false);

        // Only the count of this zero-filled list matters: 8 nodes give 5 ids, and a single node
        // gives one id, so no dots are built.
        List<int> idList = new List<int>(new int[Mathf.Min(TotalNodeCount, MAX_POINT_COUNT)]);
        if (idList.Count > 1)
        {
            _autoGenerator = new TemplateAutoGenerator(null, _grid, _itemPrefab, null);
            _autoGenerator.Set(idList);

            _uiSlotDict = _autoGenerator.GetSlotDict();
        }
    }

    private void UpdatePointStatus()
    {
        if (_uiSlotDict != null)
        {
            int indexInPage = (_curIndex % MAX_POINT_COUNT);

            foreach (var kvp in _uiSlotDict)
            {
                var slot = kvp.Value as HelpSeriesPointSlot;
                // Each generated slot is cast to HelpSeriesPointSlot, and the slot whose Index
                // equals the position within the current five is lit.
                slot.SetState(kvp.Value.Index == indexInPage);
            }
        }
    }

    private void CheckWifiStatus()
    {
        // Uses the first UniWebviewAutoPlay found on this object or its children; if there is
        // none, nothing plays.
        UniWebviewAutoPlay temp = gameObject.GetComponentInChildren<UniWebviewAutoPlay>();
        if(temp)
            temp.Check2Play();
    }
}
