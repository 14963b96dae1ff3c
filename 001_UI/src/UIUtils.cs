using UnityEngine;

/// <summary>
/// Helpers for NGUI containers.
/// </summary>
public static class UIUtils
{
    /// <summary>
    /// Destroys every row of the table.
    /// </summary>
    public static void ClearTable(UITable table)
    {
        if (table != null)
            DestroyChildren(table.transform);
    }

    /// <summary>
    /// Destroys every cell of the grid.
    /// </summary>
    public static void CleanGrid(UIGrid grid)
    {
        if (grid != null)
            DestroyChildren(grid.transform);
    }

    static void DestroyChildren(Transform parent)
    {
        // Detached first, so a Reposition in the same frame lays out only the new children.
        while (parent.childCount > 0)
        {
            var child = parent.GetChild(0);
            child.SetParent(null);
            Object.Destroy(child.gameObject);
        }
    }
}
