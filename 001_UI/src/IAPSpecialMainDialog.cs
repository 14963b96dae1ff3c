/*
 * Dialog that lists special IAP offers taken from an OpenParameter. The offers come from config
 * types or from a list of internal ids, and an optional item supplies the currency count at the
 * top. RefreshView passes all of it to mainView. While the dialog is open, it redraws the whole
 * view on every item data change so the count stays current, and OnClose removes that handler.
 */
using System.Collections.Generic;
using UI;
using DB;

public class IAPSpecialMainDialog : Dialog
{
    public IAPSpecialMainView mainView;

    private string _tittle;
    private string _content;
    private long _itemInternalId;
    private ItemStaticInfo _itemInfo;
    private List<IapSpecialInfo> _iapSpecialInfoList;
    private bool _isShowUse;

    public override void OnOpen (UIControler.UIParameter orgParam = null)
    {
        // OnClose must unsubscribe this handler; otherwise a closed dialog keeps redrawing
        // whenever items change.
        DBManager.inst.DB_Item.onDataChanged += OnItemDataChanged;
        OpenParameter parameter = orgParam as OpenParameter;
        _tittle = parameter.tittle;
        _content = parameter.content;
        _itemInternalId = parameter.itemInternalId;
        // -1 is the OpenParameter default and means no item. _itemInfo then keeps its earlier
        // value, and a null value hides the currency display in the view.
        if (_itemInternalId != -1) {
            _itemInfo = ConfigManager.inst.DB_Items.GetItem (_itemInternalId);
        }
        // type wins over internalIdList. When both are null, the offer list keeps the value from
        // the previous open.
        if (null != parameter.type) {
            _iapSpecialInfoList = GetIapSpecialInfoList (parameter.type);
        } else if (null != parameter.internalIdList) {
            _iapSpecialInfoList = GetIapSpecialInfoList (parameter.internalIdList);
        }
        _isShowUse = parameter.isShowUse;
        NGUITools.SetActive (gameObject, true);
        RefreshView ();
        base.OnOpen (orgParam);
    }

    public override void OnClose (UIControler.UIParameter orgParam = null)
    {
        DBManager.inst.DB_Item.onDataChanged -= OnItemDataChanged;
        base.OnClose (orgParam);
    }

    private List<IapSpecialInfo> GetIapSpecialInfoList (List<string> type)
    {
        List<IapSpecialInfo> list = new List<IapSpecialInfo> ();
        for (int i = 0, len = type.Count; i < len; i++) {
            List<IapSpecialInfo> temp = ConfigManager.inst.DB_IapSpecial.GetByType (type [i]);
            for (int j = 0, lent = temp.Count; j < lent; j++) {
                list.Add (temp [j]);
            }
        }
        // Offers from all types are merged first, then sorted by descending internalId, so ids 3,
        // 7, 5 list as 7, 5, 3.
        list.Sort ((IapSpecialInfo x, IapSpecialInfo y) => {
            return -x.internalId.CompareTo (y.internalId);
        });
        return list;
    }

    private List<IapSpecialInfo> GetIapSpecialInfoList (List<long> internalId)
    {
        List<IapSpecialInfo> list = new List<IapSpecialInfo> ();
        for (int i = 0, len = internalId.Count; i < len; i++) {
            list.Add (ConfigManager.inst.DB_IapSpecial.Get (internalId [i]));
        }
        // Uses the same descending order as the type overload, so the order of ids given by the
        // caller does not matter.
        list.Sort ((IapSpecialInfo x, IapSpecialInfo y) => {
            return -x.internalId.CompareTo (y.internalId);
        });
        return list;
    }

    private void RefreshView ()
    {
        mainView.SetData (_tittle, _content, _itemInfo, _iapSpecialInfoList, _isShowUse);
    }

    /// <summary>
    /// The item id is ignored, so a change to any item redraws the view.
    /// </summary>
    private void OnItemDataChanged (long itemId)
    {
        RefreshView ();
    }

    public class OpenParameter : DialogParameter
    {
        public string tittle;
        public string content;
        public long itemInternalId = -1;
        public List<string> type;
        public List<long> internalIdList;
        public bool isShowUse;
    }
}
