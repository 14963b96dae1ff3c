/*
 * OnOpen loads the recipe from the parameter's id, subscribes to the compose reply and draws the
 * view; OnClose unsubscribes. RefreshView works out how many whole compositions the bag allows,
 * and the button sends all of them in one request. When the reply comes, a toast shows and the
 * popup closes.
 */
using System.Collections.Generic;
using UI;
using UnityEngine;

/// <summary>
/// Composes items by one recipe: shows the result item and how many times the bag's ingredients
/// allow, and sends Item:compose for all of them.
/// </summary>
public class ItemComposePopup : Popup
{
    public class Parameter : Popup.PopupParameter
    {
        public long itemcomposeid;
    }

    public ItemStaticInfoComponent resultItem;
    public UILabel countLabel;
    public UIButton composeBtn;

    private ItemComposeInfo _composeInfo;
    private long _count;

    public override void OnOpen(UIControler.UIParameter orgParam = null)
    {
        base.OnOpen(orgParam);
        NGUITools.SetActive(gameObject, true);
        var param = orgParam as Parameter;
        _composeInfo = param == null ? null : ConfigManager.inst.DB_ItemCompose.GetData(param.itemcomposeid);
        RequireResourceManager.Instance.OnResponseItemCompose += OnResponseItemCompose;
        RefreshView();
    }

    public override void OnClose(UIControler.UIParameter orgParam)
    {
        RequireResourceManager.Instance.OnResponseItemCompose -= OnResponseItemCompose;
        base.OnClose(orgParam);
    }

    private void RefreshView()
    {
        _count = 0;
        if (_composeInfo != null)
        {
            // Starting at the maximum lets the smallest per-ingredient ratio win: holding 7 and 10
            // against needs of 2 and 3 gives min(3, 3) = 3.
            _count = long.MaxValue;
            foreach (var kv in _composeInfo.ComposeItems)
            {
                // A need of 0 or less makes the count 0 instead of dividing by it.
                _count = System.Math.Min(_count, kv.Value <= 0 ? 0 : ItemBag.Instance.GetItemCount(kv.Key) / kv.Value);
            }
            // A recipe with no ingredients leaves the maximum, which is turned into 0 here.
            if (_count == long.MaxValue)
            {
                _count = 0;
            }
            resultItem.SetData(ConfigManager.inst.DB_Items.GetItem(_composeInfo.compose_result_item_id), _count * _composeInfo.compose_result_item_value);
        }
        countLabel.text = _count.ToString();
        composeBtn.isEnabled = _count > 0;
    }

    public void OnClickComposeBtn()
    {
        if (_count <= 0)
        {
            return;
        }
        // The count sent is the one from the last refresh; it is not recomputed here.
        RequireResourceManager.Instance.SendRequestItemCompose(new Dictionary<ItemComposeInfo, long>() { { _composeInfo, _count } });
    }

    private void OnResponseItemCompose()
    {
        UIManager.inst.ShowBasicToast("toast_event_synthesis_success");
        OnClickCloseBtn();
    }
}
