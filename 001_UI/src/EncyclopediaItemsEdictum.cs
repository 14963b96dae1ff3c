/*
 * Popup for turning owned items into one result item through compose recipes. OnOpen loads the
 * recipes whose result is the given item, subscribes to the compose reply and draws the view, and
 * OnClose unsubscribes. Each quantity the view reports is stored per ingredient, the yield of that
 * recipe is recomputed, and the view is redrawn with the summed yield. Exchange queues one reward
 * entry and sends the per-recipe yields; the reply clears all state, plays the reward and closes
 * the popup.
 */
using System.Collections.Generic;
using UnityEngine;
using UI;

public class
ItemExchangePopup :
    Popup
{
	public class OpenParameter : Popup.PopupParameter
	{
		public ItemStaticInfo itemInfo;
	}

	public ItemExchangeMainView mainView;

	private ItemStaticInfo _itemInfo;
	private List<ItemComposeInfo> _composeInfo;
	/// <summary>
	/// Chosen quantity per ingredient item id, shared by all recipes.
	/// </summary>
	private Dictionary<long, long> _valueDic = new Dictionary<long, long>();
	/// <summary>
	/// Result quantity each recipe would yield; CanExchange() sums these and the request sends the
	/// whole dictionary.
	/// </summary>
	private Dictionary<ItemComposeInfo, long> _composeDic = new Dictionary<ItemComposeInfo, long>();
	private bool _isStep = false;

	public override void OnOpen(UIControler.UIParameter orgParam = null)
	{
		base.OnOpen(orgParam);

		_itemInfo = (orgParam as OpenParameter).itemInfo;
		_composeInfo = ConfigManager.inst.DB_ItemCompose.GetItemComposeInfoListByComposeResultItemId(_itemInfo.internalId);
		RequireResourceManager.Instance.OnResponseItemCompose += OnResponseItemCompose;

		NGUITools.SetActive(base.gameObject, true);

		if (_composeInfo != null) {
			RefreshView();
		}
	}

	public override void OnClose(UIControler.UIParameter orgParam)
	{
		RequireResourceManager.Instance.OnResponseItemCompose -= OnResponseItemCompose;

		base.OnClose(orgParam);
	}

	private void
	RefreshView()
	{ 
		mainView.SetData(_itemInfo, CanExchange(), _composeInfo, _valueDic, OnItemValueChange,_isStep);
	}

	private void
	OnItemValueChange(ItemComposeInfo composeInfo, long itemId, long value)
	{
		if (_valueDic.ContainsKey(itemId))
		{
			_valueDic[itemId] = value;
		}
		else
		{
			_valueDic.Add (itemId, value);
		}

		if (_composeDic.ContainsKey(composeInfo))
		{
			_composeDic[composeInfo] = CanExchange(composeInfo, itemId, value);
		}
		else
		{
			_composeDic.Add (composeInfo, CanExchange(composeInfo, itemId, value));
		}

		_isStep = true;
		RefreshView ();
	}

	/// <summary>
	/// The number of crafts is the smallest owned / cost over all ingredients, e.g. costs A 2 and B
	/// 3 with A 7 and B 10 give min(3, 3) = 3, times the result value. An ingredient not yet chosen
	/// counts as 0, and itemId must be a key of ComposeItems.
	/// </summary>
	private long
	CanExchange(ItemComposeInfo composeInfo, long itemId, long value)
	{
		var cost = composeInfo.ComposeItems[itemId];
		long times = value / cost;
		foreach (var pair in composeInfo.ComposeItems)
		{
			long owned = pair.Key == itemId ? value : 0;
			if (pair.Key != itemId)
			{
				_valueDic.TryGetValue(pair.Key, out owned);
			}
			times = System.Math.Min(times, owned / pair.Value);
		}
		return times * composeInfo.compose_result_item_value;
	}

	private long
	CanExchange()
	{
		var it = _composeDic.GetEnumerator ();
		long reward = 0;
		while (it.MoveNext ()) 
		{
			reward += it.Current.Value;
		}
		it.Dispose ();
		return reward;
	}

	private void
	OnResponseItemCompose()
	{
		_isStep = false;
		_valueDic.Clear ();
		_composeDic.Clear ();

		RewardsCollectionAnimator.Instance.CollectItems(false);

		UIManager.inst.ShowBasicToast("toast_event_synthesis_success");
		OnClickCloseBtn();
	}

	public void
	OnClickExchangeBtn()
	{
		RewardsCollectionAnimator.Instance.Clear();

		var info = _itemInfo;

		ItemRewardInfo.Data tempData = new ItemRewardInfo.Data();
		tempData.count = CanExchange();
		tempData.icon = info.ImagePath;
		RewardsCollectionAnimator.Instance.items.Add(tempData);

		RequireResourceManager.Instance.SendRequestItemCompose(_composeDic);
	}
}
