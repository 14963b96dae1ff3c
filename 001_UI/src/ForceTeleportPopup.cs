/*
 * Popup that confirms a paid teleport through the shop item "shopitem_excalibur_war_new_tele".
 * OnOpen reads the item's price and discount, shows either the discounted or the regular price
 * button, and colors the price red if the player's gold is short. OnConfirmPressed then buys and
 * uses the item, passing on the request and callback from Parameter, or shows the not-enough-gold
 * tip.
 */
using System;
using System.Collections;
using UI;
using UnityEngine;

public class ForceTeleportPopup : Popup
{
	/// <summary>
	/// Carries the request table and the result callback that are handed unchanged to
	/// BuyAndUseShopItem.
	/// </summary>
	public class Parameter : PopupParameter
	{
		public Hashtable request;

		public Action<bool, object> onConfirm;
	}

	public GameObject discountBtn;

	public GameObject originalBtn;

	public UILabel discoutPrice;

	public UILabel originalPrice;

	public UILabel invasionTip;

	public const string SHOPITEM_EXCALIBUR_WAR_TELEPORT = "shopitem_excalibur_war_new_tele";

	public UILabel m_Price;

	public Color m_Color;

	private Parameter m_Parameter;

	private int m_priceOri;

	private int m_priceDis;

	private float m_discount;

	public override void OnOpen(UIControler.UIParameter orgParam)
	{
		base.OnOpen(orgParam);
		m_Parameter = orgParam as Parameter;
		m_priceDis = ItemBag.Instance.GetShopItemPrice("shopitem_excalibur_war_new_tele");
		m_discount = ItemBag.Instance.GetShopItemDiscount("shopitem_excalibur_war_new_tele");
		ShopStaticInfo shopData = ConfigManager.inst.DB_Shop.GetShopData("shopitem_excalibur_war_new_tele");
		if (shopData != null)
		{
			m_priceOri = shopData.Price;
		}
		// A discount counts only when it lies strictly between 0 and 1. Example: Price 1000 with
		// discount 0.8 shows 1000 as the original price and floor(800.0) = 800 as the discounted
		// one.
		if (m_discount > 0f && m_discount < 1f)
		{
			Utils.SetActive(discountBtn, true);
			Utils.SetActive(originalBtn, false);
			Utils.SetActive(invasionTip.gameObject, true);
			invasionTip.text = Utils.XLAT("throne_invasion_merlin_gold_description");
			int num = Mathf.FloorToInt(shopData.Price * m_discount);
			originalPrice.text = m_priceOri.ToString();
			discoutPrice.text = num.ToString();
			discoutPrice.color = ((num <= PlayerData.inst.userData.currency.gold) ? m_Color : Color.red);
		}
		else
		{
			Utils.SetActive(discountBtn, false);
			Utils.SetActive(originalBtn, true);
			Utils.SetActive(invasionTip.gameObject, false);
			m_Price.text = m_priceDis.ToString();
			m_Price.color = ((m_priceDis <= PlayerData.inst.userData.currency.gold) ? m_Color : Color.red);
		}
	}

	public override void OnClose(UIControler.UIParameter orgParam)
	{
		base.OnClose(orgParam);
	}

	public void OnClosePressed()
	{
		UIManager.inst.ClosePopup(ID);
	}

	public void OnConfirmPressed()
	{
		UIManager.inst.ClosePopup(ID);
		// The popup closes first, so the gold tip or the purchase follows after it is gone.
		int num = ((m_discount > 0f && m_discount < 1f) ? m_priceDis : m_priceOri);
		if (num <= PlayerData.inst.userData.currency.gold)
		{
			ItemBag.Instance.BuyAndUseShopItem("shopitem_excalibur_war_new_tele", m_Parameter.request, m_Parameter.onConfirm);
			return;
		}
		OperationTrace.TraceClickGetMoreButton(base.name);
		Utils.ShowNotEnoughGoldTip();
	}
}
