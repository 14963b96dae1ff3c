/*
 * Fills a scroll list with one pooled copy of a template per data item, keyed by list index, and
 * lays out the container after each refill. Set returns the current entries to the pool and pulls
 * a fresh instance for every element. It gives each instance its index and value, then repositions
 * the grid or table and resets the scroll view. Event calls pass through to the entries that exist
 * at that moment.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 模版自动生成器 ，会把生成的脚本自动回收再利用
/// 生存的物体会挂到第二个参数上
/// </summary>
public class TemplateAutoGenerator
{
    private UIScrollView _scrollView;
    private UIWidgetContainer _widgetContainer;
    private GameObject _itemPrefab;
    private GameObject _parent;

    private GameObjectPool _itemPool = new GameObjectPool();

    /// <summary>
    /// Keys are list positions: a three-item list yields keys 0, 1 and 2.
    /// </summary>
    private Dictionary<long, TemplateBaseUI> _itemDict = new Dictionary<long, TemplateBaseUI>();

    public TemplateAutoGenerator(UIScrollView sw, UIWidgetContainer wc, GameObject template)
        : this(sw, wc, template, null)
    {
    }

    /// <summary>
    /// The entries go under parent when given, else under the container.
    /// </summary>
    public TemplateAutoGenerator(UIScrollView sw, UIWidgetContainer wc, GameObject template, GameObject parent)
    {
        _scrollView = sw;
        _widgetContainer = wc;
        _itemPrefab = template;
        // When no parent is given, wc must be non-null, because its gameObject becomes the parent.
        _parent = parent != null ? parent : _widgetContainer.gameObject;
        _itemPool.Initialize(_itemPrefab, _parent);
    }

    /// <summary>
    /// For a wrap-content list: the visible count, columns and cell size are left to the container,
    /// which lays out every entry.
    /// </summary>
    public TemplateAutoGenerator(UIScrollView sw, UIWidgetContainer wc, GameObject template, int count, int columns, int width, int height)
        : this(sw, wc, template, null)
    {
    }

    public void SetWC<T>(List<T> dataList)
    {
        Set(dataList);
    }

    public Dictionary<long, TemplateBaseUI> GetSlotDict()
    {
        return _itemDict;
    }

    /// <summary>
    /// Returns null for an index outside the last Set's range instead of throwing.
    /// </summary>
    public TemplateBaseUI GetSlotByIndex(long index)
    {
        if (_itemDict.ContainsKey(index))
        {
            return  _itemDict[index];
        }
        return null;
    }

    /// <summary>
    /// A null list clears every entry and still repositions, which leaves an empty container.
    /// </summary>
    public void Set<T>(List<T> dataList)
    {
        ClearData();
        if (dataList != null)
        {
            for (int i = 0; i < dataList.Count; i++)
            {
                // The template must carry a TemplateBaseUI component, or the SetData call below
                // fails on null.
                TemplateBaseUI ui = GenerateSlot();
                ui.SetData(i, dataList[i]);
                _itemDict.Add(i, ui);
            }
        }
        
        Reposition();
    }

    public void Clear()
    {
        ClearData();
    }

    public void RepositionContainer() 
    { 
        // Only UITable and UIGrid are laid out; any other container is left as it is.
        if (_widgetContainer is UITable)
        {
            (_widgetContainer as UITable).repositionNow = true;
            (_widgetContainer as UITable).Reposition();
        }
        else if (_widgetContainer is UIGrid)
        {
            (_widgetContainer as UIGrid).repositionNow = true;
            (_widgetContainer as UIGrid).Reposition();
        }
    }

    public void RepositionScroll()
    {
        Reposition();
    }

    /// <summary>
    /// Reaches only the entries in the dictionary at call time, so register again after each Set.
    /// </summary>
    public void AddEvent(Action<int, object> callback)
    {
        foreach (var item in _itemDict)
        {
            item.Value.AddEvent(callback);
        }
    }

    public void AddEvent(string eventKey, Action<int, object> callback)
    {
        foreach (var item in _itemDict)
        {
            item.Value.AddEvent(eventKey, callback);
        }
    }

    public void RemoveEvent(Action<int, object> callback)
    {
        foreach (var item in _itemDict)
        {
            item.Value.RemoveEvent(callback);
        }
    }

    public void RemoveEvent(string eventKey)
    {
        foreach (var item in _itemDict)
        {
            item.Value.RemoveEvent(eventKey);
        }
    }

    private void ClearData()
    {
        foreach (var item in _itemDict)
        {
            item.Value.ClearData();
            var go = item.Value.gameObject;
            go.SetActive(false);
            _itemPool.Release(go);
        }
        _itemDict.Clear();
        _itemPool.Clear();
        // Keeps the template object itself hidden so it never shows as an extra entry.
        _itemPrefab.SetActive(false);
    }

    private void Reposition()
    {
        RepositionContainer();

        // Unity's bool conversion makes this false for a null or destroyed scroll view.
        if (_scrollView)
        {
            _scrollView.ResetPosition();
        }
    }

    private TemplateBaseUI GenerateSlot()
    {
        GameObject slot = _itemPool.AddChild(_parent);
        slot.SetActive(true);
        TemplateBaseUI ui = slot.GetComponent<TemplateBaseUI>();
        return ui;
    }
}
