/*
 * Popup that lists a set of names as clickable rows beneath an item's details and a count line.
 * Opening clears any previous rows, then builds one pooled ClueItemView per name. Each row's click
 * forwards the name to the caller's action and then closes the popup through OnClickCloseBtn.
 * Closing and finalizing clear the rows again, so rows from one opening never carry into the next.
 */
using System;
using System.Collections.Generic;
using UI;
using UnityEngine;

public class GetMoreFreePopup : Popup
{
    [SerializeField]
    private UILabel m_title_txt;

    [SerializeField]
    private UILabel m_NumTxt;

    [SerializeField]
    private ItemStaticInfoComponent m_itemDetail;

    [SerializeField]
    public UIScrollView m_ScrollView;
    [SerializeField]
    public UIGrid m_Grid;

    [SerializeField]
    private ClueItemView m_itemPrefab;

    private GameObjectPool m_pool = new GameObjectPool();
    List<ClueItemView> m_ItemList = new List<ClueItemView>();

    public class Parameter : PopupParameter
    {
        public long ItemInternalId { get; set; }
        public HashSet<string> Names { get; set; }
        public string BtnTxt { get; set; }
        public Action<string> OnBtnClicked;
        public long ItemCount { get; set; }
    }

    public override void OnOpen(UIControler.UIParameter orgParam = null)
    {
        base.OnOpen(orgParam);

        Clear();

        if (orgParam != null)
        {
            Parameter param = orgParam as Parameter;
            RefreshUI(param);
        }
    }

    public override void OnClose(UIControler.UIParameter orgParam)
    {
        base.OnClose(orgParam);
        Clear();
    }

    public override void OnFinalize(UIControler.UIParameter orgParam = null)
    {
        base.OnFinalize(orgParam);
        Clear();
    }

    /// <summary>
    /// The item details and count text are filled only when the item id is found in the item table;
    /// the rows are built either way.
    /// </summary>
    void RefreshUI(Parameter param_)
    {
        long itemId = param_.ItemInternalId;
        ItemStaticInfo info = ConfigManager.inst.DB_Items.GetItem(itemId);
        if (info != null)
        {
            m_itemDetail.SetData(info, 0, null);

            string txt2 = Utils.XLAT("event_festival_fever_draws_taken", "0", "[28B60DFF]" + param_.ItemCount + "[-]");
            m_NumTxt.text = txt2;
        }

        ClueItemView last = null;
        foreach (string name in param_.Names)
        {
            last = CreateDropItem(name, param_.BtnTxt, m_Grid.transform, param_.OnBtnClicked);
        }
        // The last row's separator line is hidden so the list ends without a trailing line. An
        // empty name set leaves last null, and this step is skipped.
        if (null != last)
        {
            last.SetLineEnabled(false);
        }

        // Resetting the scroll view and repositioning the grid after every row is added lays the
        // rows out from the top.
        m_ScrollView.ResetPosition();
        m_Grid.Reposition();
    }


    private void Clear()
    {
        for (int i = 0; i < m_ItemList.Count; i++)
        {
            var item = m_ItemList[i].gameObject;
            item.SetActive(false);
            m_pool.Release(item);
        }

        m_ItemList.Clear();
        m_pool.Clear();
    }

    protected ClueItemView CreateDropItem(string name_, string btnTxt_, Transform parent, Action<string> onClicked_)
    {
        // The pool is initialized with the prefab and the parent on every call, before a child is
        // taken from it.
        m_pool.Initialize(m_itemPrefab.gameObject, parent.gameObject);
        var go = m_pool.AddChild(parent.gameObject);
        go.SetActive(true);
        var component = go.GetComponent<ClueItemView>();
        m_ItemList.Add(component);
        component.SetData(name_, btnTxt_, onClicked_, OnClickCloseBtn);
        component.SetLineEnabled(true);

        return component;
    }
}
