/// <summary>
/// Virtualises a long NGUI scroll list. Each data entry is a template index, and the code
/// precomputes every entry's local position and size from grid or table layout math instead of
/// instantiating it. The helper widget is sized to the full content, so the scroll view's bounds
/// cover entries that have no object. The panel's onClipMove drives OnClipMove, which binds objects
/// only to cells near the clip area and recycles the rest into per-template stacks, calling
/// OnRefreshItem whenever an object is bound. SetItemData must run first: it subscribes the
/// handler, rebuilds the cell data and performs the first pass.
/// </summary>
[UnityEngine.RequireComponent(typeof(UIScrollView))]
public class RecycleScrollView : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Settings source for the precomputed layout; when both are set, SetHelpWidget sizes from the
    /// grid while _cachedTransform ends up as the table's transform.
    /// </summary>
    public UITable table;
    public UIGrid grid;
    /// <summary>
    /// Placeholder whose size stands for the whole content, so scrolling reaches cells that have no
    /// instance yet; it must be assigned, since SetHelpWidget writes to it unconditionally.
    /// </summary>
    public UIWidget helpWidget;
    /// <summary>
    /// Prototype objects; every value in the item data passed to SetItemData is an index into this
    /// list.
    /// </summary>
    public System.Collections.Generic.List<UnityEngine.GameObject> itemTemplateList;

    private UIScrollView _scrollView;
    private UIPanel _panel;
    /// <summary>
    /// Entry count from the last SetItemData; OnClipMove and the layout passes loop up to it.
    /// </summary>
    private int _dataCount;

    /// <summary>
    /// One CellData per entry, in data order, rebuilt on every SetItemData.
    /// </summary>
    private System.Collections.Generic.List<CellData> _cellDataList = new System.Collections.Generic.List<CellData>();
    /// <summary>
    /// Inactive instances waiting for reuse, one stack per template index, created lazily by
    /// GetAllUnUsedInstanceStack.
    /// </summary>
    private System.Collections.Generic.Dictionary<int, System.Collections.Generic.Stack<UnityEngine.GameObject>> _allUnUsedInstanceStackDic = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.Stack<UnityEngine.GameObject>>();
    /// <summary>
    /// Cells that currently own an instance; UpdateCurrentList and ResetPosition walk it, and
    /// SetItemData empties it by recycling each one.
    /// </summary>
    private System.Collections.Generic.List<CellData> _allCreateCellDataList = new System.Collections.Generic.List<CellData>();
    /// <summary>
    /// Per template: true once the template object itself has been handed out as an instance, or
    /// when useTemplate was false; after that, copies are always cloned.
    /// </summary>
    private System.Collections.Generic.List<bool> _itemTemplateUsedList = new System.Collections.Generic.List<bool>();
    /// <summary>
    /// Parent of all instances and the space in which cell positions and panel corners are
    /// compared; it is the table's transform when both grid and table are set.
    /// </summary>
    private UnityEngine.Transform _cachedTransform;
    /// <summary>
    /// Table content extent gathered by GetUITablePreSetPostion; the grid path leaves it as an
    /// empty box.
    /// </summary>
    private UnityEngine.Bounds _helpWidgetBounds = new UnityEngine.Bounds();
    public RecycleType recycleType = RecycleType.FixWH;
    /// <summary>
    /// templateIndex equals the data index for grid layouts; for table layouts it is the zero-based
    /// count of earlier entries using the same template.
    /// </summary>
    public delegate void RefreshItem(int index, int useTemplateIndex, int templateIndex, UnityEngine.GameObject gameObject);
    public RefreshItem OnRefreshItem;
    private bool _init = false;

    #region  自动排版算法 只支持  上/左 对齐  下/右 自己手动布局
    /// <summary>
    /// Precomputed placement for one entry; cellInstance stays null while no object is bound to the
    /// cell.
    /// </summary>
    public class CellData
    {
        public int index;
        public int useTemplateIndex;
        public int templateIndex;
        public UnityEngine.Vector3 localPosition;
        public UnityEngine.Vector2 size;
        public UnityEngine.GameObject cellInstance;

        public CellData(int index, int useTemplateIndex, int templateIndex, UnityEngine.Vector3 localPosition, UnityEngine.Vector2 size)
        {
            this.index = index;
            this.useTemplateIndex = useTemplateIndex;
            this.templateIndex = templateIndex;
            this.localPosition = localPosition;
            this.size = size;
        }
    }

    public enum RecycleType
    {
        FixWH = 1, // 显示区域  与 itemlist 中 item的最大宽高一致，item不自适应
        FlexibleWH = 2, // 显示区域  与 itemlist 中 item的最大宽高不一致，item需要自适应区域大小
    }
    #endregion

    /// <summary>
    /// 在设置了 item 列表对象之后  如果模板有任意修改  都必须调用 ResetPosition
    /// </summary>
    #region API
    private void Awake()
    {
        // Keeps the grid and table components from arranging the children on their own; positions
        // come from the precomputed cell data instead.
        if (null != grid)
        {
            grid.enabled = false;
        }

        if (null != table)
        {
            table.enabled = false;
        }
    }

    private void Init()
    {
        // Runs once, so later SetItemData calls reuse the cached components and do not subscribe
        // OnClipMove a second time.
        if (!_init)
        {
            _scrollView = GetComponent<UIScrollView>();
            _panel = GetComponent<UIPanel>();
            _panel.onClipMove += OnClipMove;
            _init = true;
        }
    }

    /// <summary>
    /// Replaces the whole list; itemData holds one template index per entry. With useTemplate false
    /// the template objects are never used as instances, and that choice persists across later
    /// calls.
    /// </summary>
    public void SetItemData(System.Collections.Generic.List<int> itemData, bool useTemplate = true)
    {
        Init();

        // Walks backwards because RecycleCellInstance removes the cell from this same list; a
        // forward walk would skip entries.
        for (int i = _allCreateCellDataList.Count - 1; i >= 0; i--)
        {
            RecycleCellInstance(_allCreateCellDataList[i]);
        }

        _cellDataList.Clear();
        // Cleared because the table pass only grows it; a fresh Bounds is a zero box at the
        // origin, so the origin always ends up inside.
        _helpWidgetBounds = new UnityEngine.Bounds();
        _dataCount = itemData.Count;
        // Must precede SetHelpWidget, which reads the bounds this step collects for tables.
        SetAllCellData(itemData);
        SetHelpWidget(itemData);

        for (int i = 0, imax = itemTemplateList.Count; i < imax; i++)
        {
            if (i < _itemTemplateUsedList.Count)
            {
                _itemTemplateUsedList[i] = _itemTemplateUsedList[i] || !useTemplate;
            }
            else
            {
                _itemTemplateUsedList.Add(!useTemplate);
            }
            // Hides the prototypes; any template that had served as an instance was already
            // deactivated by the recycling above.
            NGUITools.SetActive(itemTemplateList[i].gameObject, false);
        }

        if (null != _panel)
        {
            // Binds instances to the visible cells right away instead of waiting for the first
            // clip move.
            OnClipMove(_panel);
        }

        ResetPosition();
    }

    /// <summary>
    /// Re-runs OnRefreshItem only for bound cells, in binding order, for example after entry
    /// contents change while the count and templates stay the same.
    /// </summary>
    public void UpdateCurrentList()
    {
        for (int i = 0, imax = _allCreateCellDataList.Count; i < imax; i++)
        {
            CellData cellData = _allCreateCellDataList[i];

            if (null != OnRefreshItem)
            {
                OnRefreshItem(cellData.index, cellData.useTemplateIndex, cellData.templateIndex, cellData.cellInstance);
            }
        }
    }

    /// <summary>
    /// Needs Init to have run, since _scrollView is only set there. The grid or table repositions
    /// first, then every live instance is put back at its precomputed position, so the precomputed
    /// layout wins.
    /// </summary>
    public void ResetPosition()
    {
        if (null != grid)
        {
            grid.Reposition();
        }

        if (null != table)
        {
            table.Reposition();
        }

        for (int i = 0, imax = _allCreateCellDataList.Count; i < imax; i++)
        {
            CellData cellData = _allCreateCellDataList[i];
            cellData.cellInstance.transform.localPosition = cellData.localPosition;
        }

        _scrollView.ResetPosition();
    }

    public void SetTopIndex(int topIndex)
    {
        // With no entries maxIndex is -1, so any input ends as -1 or 0.
        int maxIndex = _dataCount - 1;

        if (topIndex < 0)
        {
            topIndex = 0;
        }
        else if (topIndex > maxIndex)
        {
            topIndex = maxIndex;
        }

        // Only grid layouts can scroll to an index; with only a table set, nothing moves.
        if (null != grid)
        {
            SetGridTopIndex(topIndex);
        }
    }
    #endregion

    #region  定位
    private void SetGridTopIndex(int topIndex)
    {
        topIndex = grid.maxPerLine > 0 ? topIndex / grid.maxPerLine : topIndex;

        float amount = 0;

        if (_scrollView.canMoveHorizontally)
        {
            int column = grid.GetColumns(_dataCount);
            bool useBounds = null != _scrollView.horizontalScrollBar;
            amount = grid.cellWidth * topIndex * 1.0f / ((grid.cellWidth * column - _scrollView.panel.baseClipRegion.z) * 1.0f);
            _scrollView.SetDragAmount(amount, 0f, useBounds);
        }

        if (_scrollView.canMoveVertically)
        {
            int line = grid.GetLines(_dataCount);
            bool useBounds = null != _scrollView.verticalScrollBar;
            amount = grid.cellHeight * topIndex * 1.0f / ((grid.cellHeight * line - _scrollView.panel.baseClipRegion.w) * 1.0f);
            _scrollView.SetDragAmount(0f, amount, useBounds);
        }

        // Pulls the view back inside the content when the amount overshoots, as it does for the
        // last lines, whose offset exceeds the scrollable range.
        _scrollView.RestrictWithinBounds(false, _scrollView.canMoveHorizontally, _scrollView.canMoveVertically);
    }

    private void SetHelpWidget(System.Collections.Generic.List<int> itemData)
    {
        // A top-left pivot makes width and height extend right and down from the widget's
        // position.
        helpWidget.pivot = UIWidget.Pivot.TopLeft;

        if (null != grid)
        {
            if (_scrollView.canMoveVertically)
            {
                helpWidget.width = (int)_panel.width;
                // Content height is lines times cell height, never less than the panel: 23 entries
                // in a Horizontal arrangement at 4 per line make 6 lines, so 600 against a 400
                // panel gives 600.
                float height = grid.GetLines(itemData.Count) * grid.cellHeight;
                helpWidget.height = (int)(height > _panel.height ? height : _panel.height);
            }

            if (_scrollView.canMoveHorizontally)
            {
                float width = grid.GetColumns(itemData.Count) * grid.cellWidth;
                helpWidget.width = (int)(width > _panel.width ? width : _panel.width);
                helpWidget.height = (int)_panel.height;
            }
        }
        else if (null != table)
        {
            if (_scrollView.canMoveVertically)
            {
                helpWidget.width = (int)_panel.width;
                // Table content size comes from the bounds gathered in SetAllCellData, again never
                // smaller than the panel.
                helpWidget.height = (int)(_helpWidgetBounds.size.y > _panel.height ? _helpWidgetBounds.size.y : _panel.height);
            }

            if (_scrollView.canMoveHorizontally)
            {
                helpWidget.width = (int)(_helpWidgetBounds.size.x > _panel.width ? _helpWidgetBounds.size.x : _panel.width);
                helpWidget.height = (int)_panel.height;
            }
        }
    }

    /// <summary>
    /// Fills _cellDataList with one CellData per entry; each size is the bounds of that entry's
    /// template widgets.
    /// </summary>
    private void SetAllCellData(System.Collections.Generic.List<int> itemData)
    {
        if (null != grid)
        {
            _cachedTransform = grid.transform;

            for (int i = 0; i < _dataCount; i++)
            {
                int index = i;
                int useTemplateIndex = itemData[i];
                UnityEngine.Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(itemTemplateList[itemData[i]].transform, !grid.hideInactive);
                UnityEngine.Vector3 localPos = grid.GetPreSetPostion(i, _dataCount);
                CellData cellData = new CellData(i, useTemplateIndex, index, localPos, new UnityEngine.Vector2(bounds.size.x, bounds.size.y));
                _cellDataList.Add(cellData);
            }
        }

        if (null != table)
        {
            _cachedTransform = table.transform;
            System.Collections.Generic.List<UnityEngine.Vector3> postionList = GetUITablePreSetPostion(table, itemData);

            for (int i = 0; i < _dataCount; i++)
            {
                int index = -1;
                int useTemplateIndex = itemData[i];

                // Counts entries up to and including i that use the same template: data {2, 0, 2,
                // 2} gives 0, 0, 1, 2.
                for (int j = 0; j < i + 1; j++)
                {
                    if (itemData[j] == useTemplateIndex)
                    {
                        index = index + 1;
                    }
                }

                UnityEngine.Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(itemTemplateList[itemData[i]].transform, !table.hideInactive);
                UnityEngine.Vector3 localPos = postionList[i];
                CellData cellData = new CellData(i, useTemplateIndex, index, localPos, new UnityEngine.Vector2(bounds.size.x, bounds.size.y));
                _cellDataList.Add(cellData);
            }
        }
    }

    /// <summary>
    /// Only unsubscribes the clip handler; instances and pooled objects stay in place. Does nothing
    /// if Init never ran.
    /// </summary>
    public void Dispose()
    {
        if (_init)
        {
            _panel.onClipMove -= OnClipMove;
        }
    }

    private void OnClipMove(UIPanel panel)
    {
        // NGUI's corner 0 is bottom-left and corner 2 is top-right; both are brought into the
        // parent's local space to compare with cell positions.
        UnityEngine.Vector3[] panelCorners = panel.worldCorners;
        UnityEngine.Vector3 corner0 = _cachedTransform.InverseTransformPoint(panelCorners[0]);
        UnityEngine.Vector3 corner2 = _cachedTransform.InverseTransformPoint(panelCorners[2]);

        for (int i = 0; i < _dataCount; i++)
        {
            CellData cellData = _cellDataList[i];
            // A cell counts as outside only when it lies more than one full size beyond an edge,
            // so cells just past the view already hold an instance. For example, x 500 and width
            // 100 against a right edge of 420: 500 - 100 = 400 is not beyond 420, so the cell
            // stays in.
            bool outPanel = cellData.localPosition.x - cellData.size.x > corner2.x || cellData.localPosition.x + cellData.size.x < corner0.x
                || cellData.localPosition.y + cellData.size.y < corner0.y || cellData.localPosition.y - cellData.size.y > corner2.y;

            if (!outPanel && null == cellData.cellInstance)
            {
                CreateCellInstance(cellData);
            }

            if (outPanel && null != cellData.cellInstance)
            {
                RecycleCellInstance(cellData);
            }
        }
    }

    /// <summary>
    /// Picks an object for the cell: first a pooled one of the same template, then the template
    /// itself if not yet consumed, otherwise a clone under the parent.
    /// </summary>
    private void CreateCellInstance(CellData cellData)
    {
        System.Collections.Generic.Stack<UnityEngine.GameObject> allUnusedInstanceStack = GetAllUnUsedInstanceStack(cellData.useTemplateIndex);
        UnityEngine.GameObject gameObject = null;

        if (allUnusedInstanceStack.Count > 0)
        {
            gameObject = allUnusedInstanceStack.Pop();
        }

        if (null == gameObject)
        {
            if (!_itemTemplateUsedList[cellData.useTemplateIndex])
            {
                gameObject = itemTemplateList[cellData.useTemplateIndex];
                gameObject.transform.SetParent(_cachedTransform);
                _itemTemplateUsedList[cellData.useTemplateIndex] = true;
            }
            else
            {
                gameObject = NGUITools.AddChild(_cachedTransform.gameObject, itemTemplateList[cellData.useTemplateIndex]);
            }
        }

        // The name encodes index, template and templateIndex; RecycleCellInstance appends _UnUsed.
        gameObject.name = string.Format("{0}_{1}_{2}", cellData.index, cellData.useTemplateIndex, cellData.templateIndex);
        gameObject.transform.localPosition = cellData.localPosition;
        NGUITools.SetActive(gameObject, true);
        cellData.cellInstance = gameObject;

        // Called after activation and positioning, so the callback receives a live object.
        if (null != OnRefreshItem)
        {
            OnRefreshItem(cellData.index, cellData.useTemplateIndex, cellData.templateIndex, gameObject);
        }

        // Keeps the live list free of duplicates if a cell is bound again.
        if (!_allCreateCellDataList.Contains(cellData))
        {
            _allCreateCellDataList.Add(cellData);
        }
    }

    /// <summary>
    /// Returns the cell's object to its template's stack and unbinds it; a cell without an object
    /// is only dropped from the live list.
    /// </summary>
    private void RecycleCellInstance(CellData cellData)
    {
        UnityEngine.GameObject gameObject = cellData.cellInstance;

        if (null != gameObject)
        {
            NGUITools.SetActive(gameObject, false);
            System.Collections.Generic.Stack<UnityEngine.GameObject> allUnusedInstanceStack = GetAllUnUsedInstanceStack(cellData.useTemplateIndex);
            allUnusedInstanceStack.Push(gameObject);
            gameObject.name = string.Format("{0}_{1}_{2}_UnUsed", cellData.index, cellData.useTemplateIndex, cellData.templateIndex);
            cellData.cellInstance = null;
        }

        if (_allCreateCellDataList.Contains(cellData))
        {
            _allCreateCellDataList.Remove(cellData);
        }
    }

    private System.Collections.Generic.Stack<UnityEngine.GameObject> GetAllUnUsedInstanceStack(int useTemplateIndex)
    {
        System.Collections.Generic.Stack<UnityEngine.GameObject> allUnusedInstanceStack;

        if (_allUnUsedInstanceStackDic.ContainsKey(useTemplateIndex))
        {
            allUnusedInstanceStack = _allUnUsedInstanceStackDic[useTemplateIndex];
        }
        else
        {
            allUnusedInstanceStack = new System.Collections.Generic.Stack<UnityEngine.GameObject>();
            _allUnUsedInstanceStackDic.Add(useTemplateIndex, allUnusedInstanceStack);
        }

        return allUnusedInstanceStack;
    }

    /// <summary>
    /// Computes table positions without moving anything, in four passes over the entries. The first
    /// measures each template's scaled bounds and the widest and tallest per slot and line. The
    /// second places each entry, the third shifts all positions for a table pivot other than
    /// top-left, and the fourth grows _helpWidgetBounds around every placed entry.
    /// </summary>
    private System.Collections.Generic.List<UnityEngine.Vector3> GetUITablePreSetPostion(UITable table, System.Collections.Generic.List<int> itemData)
    {
        System.Collections.Generic.List<UnityEngine.Vector3> result = new System.Collections.Generic.List<UnityEngine.Vector3>();
        float x = 0.0f;
        float y = 0.0f;
        int legacyColumns = table.columns;
        // maxRows is entries per line (table.columns, or all entries when it is 0), and maxColumns
        // is _dataCount / columns + 1 lines, enough for a final partial line: 10 entries at 4 per
        // line give 3 lines.
        int maxColumns = (legacyColumns > 0 ? _dataCount / legacyColumns + 1 : 1);
        int maxRows = legacyColumns > 0 ? legacyColumns : _dataCount;
        // Indexed as [line, slot within line].
        UnityEngine.Bounds[,] boundsRowCol = new UnityEngine.Bounds[maxColumns, maxRows];
        UnityEngine.Bounds[] maxBoundsByRow = new UnityEngine.Bounds[maxRows];
        UnityEngine.Bounds[] maxBoundsByCol = new UnityEngine.Bounds[maxColumns];

        int curRow = 0;
        int curColumn = 0;

        for (int i = 0; i < _dataCount; i++)
        {
            UnityEngine.Transform t = itemTemplateList[itemData[i]].transform;
            UnityEngine.Bounds b = NGUIMath.CalculateRelativeWidgetBounds(t, !table.hideInactive);
            UnityEngine.Vector3 scale = t.localScale;
            b.min = UnityEngine.Vector3.Scale(b.min, scale);
            b.max = UnityEngine.Vector3.Scale(b.max, scale);
            boundsRowCol[curColumn, curRow] = b;
            // Per slot, the union over all lines gives the slot's width; per line, the union gives
            // the line's height. Each starts as a zero box at the origin.
            maxBoundsByRow[curRow].Encapsulate(b);
            maxBoundsByCol[curColumn].Encapsulate(b);

            // Batch columns as needed
            if (++curRow >= maxRows && maxRows > 0)
            {
                curRow = 0;
                ++curColumn;
            }
        }

        curRow = 0;
        curColumn = 0;

        UnityEngine.Vector2 pivotOffset = NGUIMath.GetPivotOffset(table.cellAlignment);

        for (int i = 0; i < _dataCount; i++)
        {
            UnityEngine.Transform t = itemTemplateList[itemData[i]].transform;
            UnityEngine.Bounds b = boundsRowCol[curColumn, curRow];
            UnityEngine.Bounds BoundsCell = maxBoundsByRow[curRow];
            UnityEngine.Bounds BoundsRow = maxBoundsByCol[curColumn];

            UnityEngine.Vector3 pos = new UnityEngine.Vector3();

            // Puts the entry's left edge at the running x, since extents minus center is -min.x:
            // bounds from -50 to 50 give x + 50.
            pos.x = x + b.extents.x - b.center.x;
            // Aligns the entry within its slot by cellAlignment and adds padding: at pivot 0.5, a
            // width-80 entry in a 100-wide slot shifts by +10 plus padding.x.
            pos.x -= UnityEngine.Mathf.Lerp(0f, (b.max.x - b.min.x) - (BoundsCell.max.x - BoundsCell.min.x), pivotOffset.x) - table.padding.x;

            if (table.direction == UITable.Direction.Down)
            {
                // Downward growth: -y - extents.y - center.y equals -y - max.y, so the top edge
                // sits at -y.
                pos.y = -y - b.extents.y - b.center.y;
                pos.y += UnityEngine.Mathf.Lerp((b.max.y - b.min.y) - (BoundsRow.max.y - BoundsRow.min.y), 0f, pivotOffset.y) - table.padding.y;
            }

            else
            {
                // Upward growth: the result is y - min.y, so the bottom edge sits at y.
                pos.y = y + b.extents.y - b.center.y;
                pos.y -= UnityEngine.Mathf.Lerp(0f, (b.max.y - b.min.y) - (BoundsRow.max.y - BoundsRow.min.y), pivotOffset.y) - table.padding.y;
            }

            // Advances by the slot width plus padding on both sides.
            x += BoundsCell.size.x + table.padding.x * 2f;

            result.Add(pos);

            // Batch columns as needed
            if (++curRow >= maxRows && maxRows > 0)
            {
                curRow = 0;
                ++curColumn;

                x = 0f;
                // On a new line x restarts, and y moves by the tallest entry of the finished line
                // plus padding on both sides.
                y += BoundsRow.size.y + table.padding.y * 2f;
            }
        }

        if (table.pivot != UIWidget.Pivot.TopLeft)
        {
            pivotOffset = NGUIMath.GetPivotOffset(table.pivot);
            // The table size is measured from its current child widgets, not from the positions
            // just computed.
            UnityEngine.Bounds tableBounds = NGUIMath.CalculateRelativeWidgetBounds(table.transform);
            float lx = UnityEngine.Mathf.Lerp(0f, tableBounds.size.x, pivotOffset.x);
            // lx runs from 0 to the full width and ty from -height to 0 with the pivot: a center
            // pivot on 200 by 100 moves entries by -100 in x and +50 in y.
            float ty = UnityEngine.Mathf.Lerp(-tableBounds.size.y, 0f, pivotOffset.y);

            for (int i = 0; i < _dataCount; i++)
            {
                UnityEngine.Vector3 pos = result[i];
                pos.x -= lx;
                pos.y -= ty;
                result[i] = pos;
            }
        }

        curRow = 0;
        curColumn = 0;

        // 求出 tableHelpBounds  需要把 ItemObject 的显示区域和空白填充都计算在内
        for (int i = 0; i < _dataCount; i++)
        {
            UnityEngine.Bounds tempBounds = boundsRowCol[curColumn, curRow];
            UnityEngine.Vector3 tempPosition = result[i];
            // Adds both corners of each entry's bounds at its final position.
            _helpWidgetBounds.Encapsulate(tempPosition + tempBounds.min);
            _helpWidgetBounds.Encapsulate(tempPosition + tempBounds.max);

            // Batch columns as needed
            if (++curRow >= maxRows && maxRows > 0)
            {
                curRow = 0;
                ++curColumn;
            }
        }

        return result;
    }
    #endregion
}

/// <summary>
/// Grid metrics computed from the settings and an entry count alone, without needing children.
/// </summary>
internal static class UIGridPlus
{
    public static int GetLines(this UIGrid grid, int listCount)
    {
        switch (grid.arrangement)
        {
            case UIGrid.Arrangement.Horizontal:
                // Horizontal fills rows of maxPerLine: 10 entries at 4 give ceil(2.5) = 3 lines,
                // and maxPerLine 0 means a single line. Any other arrangement returns -1.
                return grid.maxPerLine > 0 ? UnityEngine.Mathf.CeilToInt(listCount / (grid.maxPerLine * 1.0f)) : 1;

            case UIGrid.Arrangement.Vertical: return grid.maxPerLine > 0 ? (listCount > grid.maxPerLine ? grid.maxPerLine : listCount) : listCount;
            default: return -1;
        }
    }

    public static int GetColumns(this UIGrid grid, int listCount)
    {
        switch (grid.arrangement)
        {
            case UIGrid.Arrangement.Horizontal:
                return grid.maxPerLine > 0 ? (listCount > grid.maxPerLine ? grid.maxPerLine : listCount) : listCount;

            case UIGrid.Arrangement.Vertical: return grid.maxPerLine > 0 ? UnityEngine.Mathf.CeilToInt(listCount / (grid.maxPerLine * 1.0f)) : 1;
            default: return -1;
        }
    }

    /// <summary>
    /// The local position the grid would give an entry; a listCount of -1 falls back to the grid's
    /// current child count. Rows run down from 0 for top pivots, are centered for middle pivots and
    /// end at 0 for bottom pivots; columns follow the same pattern from left to right.
    /// </summary>
    public static UnityEngine.Vector3 GetPreSetPostion(this UIGrid grid, int index, int listCount = -1)
    {
        if (listCount == -1)
        {
            listCount = grid.GetChildList().Count;
        }

        int line = grid.GetLines(listCount);
        int column = grid.GetColumns(listCount);
        UnityEngine.Vector3 localPos = UnityEngine.Vector3.zero;

        switch (grid.pivot)
        {
            case UIWidget.Pivot.TopLeft:
            case UIWidget.Pivot.Top:
            case UIWidget.Pivot.TopRight:
                // Example: Horizontal, 4 per line, index 6 and cellHeight 100 put the entry in row
                // 6 / 4 = 1, so y = -100.
                localPos.y = grid.arrangement == UIGrid.Arrangement.Horizontal ? -grid.cellHeight * (grid.maxPerLine == 0 ? 0 : (index / grid.maxPerLine)) : -grid.cellHeight * (grid.maxPerLine == 0 ? index : (index % grid.maxPerLine));
                break;

            case UIWidget.Pivot.Left:
            case UIWidget.Pivot.Center:
            case UIWidget.Pivot.Right:
                localPos.y = grid.arrangement == UIGrid.Arrangement.Horizontal ? -grid.cellHeight * (-(line - 1) / 2.0f + (grid.maxPerLine == 0 ? 0 : (index / grid.maxPerLine))) : -grid.cellHeight * (grid.maxPerLine == 0 ? (index - (line - 1) / 2.0f) : ((-(line - 1) / 2.0f) + (index % grid.maxPerLine)));
                break;

            case UIWidget.Pivot.BottomLeft:
            case UIWidget.Pivot.Bottom:
            case UIWidget.Pivot.BottomRight:
                localPos.y = grid.arrangement == UIGrid.Arrangement.Horizontal ? +grid.cellHeight * (line - 1 - (grid.maxPerLine == 0 ? 0 : (index / grid.maxPerLine))) : +grid.cellHeight * (line - 1 - (grid.maxPerLine == 0 ? index : (index % grid.maxPerLine)));
                break;

            default: break;
        }

        switch (grid.pivot)
        {
            case UIWidget.Pivot.TopLeft:
            case UIWidget.Pivot.Left:
            case UIWidget.Pivot.BottomLeft:
                // Same example with TopLeft: slot 6 % 4 = 2, so x = 2 * cellWidth.
                localPos.x = grid.arrangement == UIGrid.Arrangement.Horizontal ? +grid.cellWidth * (grid.maxPerLine == 0 ? (index) : (index % grid.maxPerLine)) : +grid.cellWidth * (grid.maxPerLine == 0 ? 0 : index / grid.maxPerLine);
                break;

            case UIWidget.Pivot.Top:
            case UIWidget.Pivot.Center:
            case UIWidget.Pivot.Bottom:
                localPos.x = grid.arrangement == UIGrid.Arrangement.Horizontal ? +grid.cellWidth * (-(column - 1) / 2.0f + (grid.maxPerLine == 0 ? (index) : (index % grid.maxPerLine))) : -grid.cellWidth * (grid.maxPerLine == 0 ? -(column - 1) / 2.0f : -(-(column - 1) / 2.0f + index / grid.maxPerLine));
                break;

            case UIWidget.Pivot.TopRight:
            case UIWidget.Pivot.Right:
            case UIWidget.Pivot.BottomRight:
                localPos.x = grid.arrangement == UIGrid.Arrangement.Horizontal ? +grid.cellWidth * (-(column - 1) + (grid.maxPerLine == 0 ? (index) : (index % grid.maxPerLine))) : -grid.cellWidth * (grid.maxPerLine == 0 ? (-(column - 1) / 2.0f) : (column - 1 - index / grid.maxPerLine));
                break;

            default: break;
        }

        return localPos;
    }
}
