using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A row of icons: FeedData with an IconListComponentData clones the template icon once per
/// IconData under the grid; the clones of the last feed are dropped first.
/// </summary>
public class IconListComponent : ComponentRenderBase
{
    public UIGrid grid;
    public Icon template;

    private List<Icon> _icons = new List<Icon>();

    public override void Init()
    {
        Dispose();
        template.gameObject.SetActive(false);
        var listData = data as IconListComponentData;
        if (listData == null || listData.data == null)
            return;
        foreach (var iconData in listData.data)
        {
            var icon = PrefabManagerEx.Instance.Spawn(template.gameObject, grid.transform).GetComponent<Icon>();
            icon.gameObject.SetActive(true);
            icon.FeedData(iconData);
            _icons.Add(icon);
        }
        grid.Reposition();
    }

    public override void Dispose()
    {
        foreach (var icon in _icons)
        {
            icon.transform.parent = null;
            PrefabManagerEx.Instance.Destroy(icon.gameObject);
        }
        _icons.Clear();
    }
}
