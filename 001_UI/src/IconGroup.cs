using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A row of icons under a grid: CreateIcon clones the template icon once per IconData (the clones of
/// the last call are dropped first); Clear drops them.
/// </summary>
public class IconGroup : MonoBehaviour
{
    public UIGrid grid;
    public Icon template;

    private List<Icon> _icons = new List<Icon>();

    public void CreateIcon(List<IconData> datas)
    {
        Clear();
        if (template == null || grid == null)
        {
            return;
        }
        template.gameObject.SetActive(false);
        if (datas == null)
        {
            return;
        }
        for (int i = 0; i < datas.Count; i++)
        {
            GameObject go = NGUITools.AddChild(grid.gameObject, template.gameObject);
            go.SetActive(true);
            Icon icon = go.GetComponent<Icon>();
            icon.FeedData(datas[i]);
            _icons.Add(icon);
        }
        grid.Reposition();
    }

    public void Clear()
    {
        for (int i = 0; i < _icons.Count; i++)
        {
            if (_icons[i] != null)
            {
                _icons[i].transform.parent = null;
                Destroy(_icons[i].gameObject);
            }
        }
        _icons.Clear();
    }
}
