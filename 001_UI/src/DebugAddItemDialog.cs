/*
 * Debug tool for granting items. DebugAddItemDialog lists every item from the config, filtered by
 * the search text. The list is rebuilt in Update whenever the text changes. SearchResultItem fills
 * each row and sends "Debug:addItems" requests for fixed amounts; it can also copy an item's
 * identifiers to the clipboard.
 */
using DB;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UI;
using UnityEngine;


public class SearchResultItem : MonoBehaviour
{
    [SerializeField]
    private ItemIconRenderer _itemRender;
    [SerializeField]
    private UILabel _labelItemDescription;

    private ItemStaticInfo _itemStaticInfo;

    /// <summary>
    /// Must be called before any button handler below, since they all read _itemStaticInfo.
    /// </summary>
    public void SetData(ItemStaticInfo itemStaticInfo)
    {
        _itemStaticInfo = itemStaticInfo;
        _itemRender.SetData(itemStaticInfo.internalId, string.Empty, false);
        _labelItemDescription.text = itemStaticInfo.LocDescription;
    }

    public void OnButtonBuy1Clicked()
    {
        SendAddItemRequest(_itemStaticInfo.internalId, 1);
    }

    public void OnButtonBuy10Clicked()
    {
        SendAddItemRequest(_itemStaticInfo.internalId, 10);
    }

    public void OnButtonBuy100Clicked()
    {
        SendAddItemRequest(_itemStaticInfo.internalId, 100);
    }

    public void OnButtonBuy1000Clicked()
    {
        SendAddItemRequest(_itemStaticInfo.internalId, 1000);
    }

    /// <summary>
    /// The request is sent with a null callback, so this row does not react to the server's answer.
    /// </summary>
    private void SendAddItemRequest(long internalId, int count)
    {
        Hashtable postData = new Hashtable();
        postData.Add("item_internal_id", internalId);
        postData.Add("count", count);
        RequestManager.inst.SendRequest("Debug:addItems", postData, null, true);
    }

    public void OnButtonCopyInternalIdClicked()
    {
        // Copies "LocName:ID:internalId" and also shows the same text as a toast for 3 seconds.
        string msg = string.Format("{0}:{1}:{2}", _itemStaticInfo.LocName, _itemStaticInfo.ID, _itemStaticInfo.internalId);
        Utils.SetClipboardText(msg);
        UIManager.inst.toast.Show(msg, null, 3f);
    }
}

public class DebugAddItemDialog : Dialog
{

    [SerializeField]
    private UICustomContainer _customContainer;
    [SerializeField]
    private UIInput _inputItemName;
    [SerializeField]
    private UIScrollView _scrollView;

    private List<ItemStaticInfo> _allItemStaticInfo;
    private bool _listDirty;

    /// <summary>
    /// Only marks the list dirty; the cells are built on the next Update.
    /// </summary>
    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);

        _allItemStaticInfo = ConfigManager.inst.DB_Items.AllItemInfo;

        _customContainer.OnRefreshCell += OnRefreshCell;

        _listDirty = true;
    }

    public override void OnHide(UIControler.UIParameter orgParam)
    {
        base.OnHide(null);
    }

    private void OnRefreshCell(int cellIndex, GameObject cell, object userData)
    {
        ItemStaticInfo itemInfo = userData as ItemStaticInfo;
        SearchResultItem script = cell.GetComponent<SearchResultItem>();
        script.SetData(itemInfo);
    }

    public void OnInputChanged()
    {
        _listDirty = true;
    }

    /// <summary>
    /// Rebuilds the list once per dirty flag. The flag is cleared before the rebuild, so one input
    /// change leads to one pass.
    /// </summary>
    private void Update()
    {
        if (_listDirty)
        {
            _listDirty = false;

            _scrollView.ResetPosition();
            Bounds tplBounds = _customContainer.GetTemplateBounds(0, true);
            _customContainer.ClearAll();
            // Cells stack downward by the template height, e.g. with height 80 they go at y 0,
            // -80, -160.
            float height = tplBounds.size.y;
            float curY = 0;

            foreach (var item in _allItemStaticInfo)
            {
                // An empty search shows every item; otherwise the match is a case-sensitive
                // substring test on the localized name.
                if (!string.IsNullOrEmpty(_inputItemName.value))
                {
                    if (!item.LocName.Contains(_inputItemName.value))
                        continue;  //字符匹配
                }

                _customContainer.AddCell(0, new Vector3(0, curY, 0), item);
                curY -= height;
            }
        }
    }
}
