/// <summary>
/// 从子往父逆向排版
/// </summary>
public class UIReposition : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Collects every UITable on this object and its descendants together with its depth, then
    /// repositions the deepest first, so inner tables are laid out before the tables that hold
    /// them. The ContextMenu attribute lets it run from the Inspector.
    /// </summary>
    [UnityEngine.ContextMenu("Execute")]
    public void Execute()
    {
        System.Collections.Generic.List<TableWrapper> list = new System.Collections.Generic.List<TableWrapper>();
        GetTableList(transform, 0, list);
        // Sorts by descending depth; List.Sort is unstable, so tables at equal depth may run in
        // any order.
        list.Sort((a, b) => { return b.Depth - a.Depth; });

        for (int i = 0; i < list.Count; i++)
        {
            list[i].Table.Reposition();
        }
    }

    /// <summary>
    /// Depth 0 is the object itself, and each child level adds one.
    /// </summary>
    private void GetTableList(UnityEngine.Transform root, int depth, System.Collections.Generic.List<TableWrapper> wrapperList)
    {
        UITable table = root.GetComponent<UITable>();

        if (table != null)
        {
            TableWrapper wrapper = new TableWrapper();
            wrapper.Table = table;
            wrapper.Depth = depth;
            wrapperList.Add(wrapper);
        }

        if (root.childCount > 0)
        {
            for (int i = 0; i < root.childCount; i++)
            {
                GetTableList(root.GetChild(i), depth + 1, wrapperList);
            }
        }
    }

    private class TableWrapper
    {
        public UITable Table;
        public int Depth;
    }
}
