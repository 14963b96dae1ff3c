/*
 * Builds the debug main menu from a list of name and callback pairs. The hidden template item is
 * cloned once for each entry under the grid, and then the grid and scroll view are laid out again.
 */
using DB;
using System.Collections.Generic;
using UI;
using UnityEngine;


public class DebugMainDialog : Dialog
{
    [SerializeField]
    private UIScrollView _scrollView;
    [SerializeField]
    private UIGrid _grid;
    [SerializeField]
    private DebugMenuItem _debugMenuItem;

    private class MenuData
    {
        public string name;
        public System.Action callback;
    }

    public override void OnOpen(UIControler.UIParameter orgParam)
    {
        base.OnOpen(orgParam);

        _debugMenuItem.gameObject.SetActive(false);

        UpdateUI();
    }

    private void UpdateUI()
    {
        // To add a menu entry, add another MenuData here; this one opens the add-item dialog.
        List<MenuData> menuDatas = new List<MenuData>
        {
            new MenuData
            {
                name = "增加道具",
                callback = () => {
                    UIManager.inst.OpenDlg("Debug/DebugAddItemDialog");
                }
            }
        };

        foreach (var d in menuDatas)
        {
            // The template is hidden in OnOpen first, so each clone is activated explicitly.
            GameObject go = GameObject.Instantiate(_debugMenuItem.gameObject);
            go.SetActive(true);
            go.transform.SetParent(_grid.transform);
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;

            DebugMenuItem script = go.GetComponent<DebugMenuItem>();
            script.SetData(d.name, d.callback);
        }
        _grid.Reposition();
        _scrollView.ResetPosition();
    }
}
