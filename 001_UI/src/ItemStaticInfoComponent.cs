/*
 * Shows one config item in an NGUI widget. SetData stores the item, the amount and the click
 * callback, then builds the frame and icon textures and fills whichever labels are assigned.
 * OnClick and SetSelected both read the stored item, so SetData must run before either. On a
 * click, an item tip is shown when isShowItemTip is set, and then the callback is called.
 */
using System;
using UnityEngine;

public class ItemStaticInfoComponent : MonoBehaviour
{
	public bool isShowAmountWhenZero = false;

	[Header("UI")]
	public UITexture frameTexture;
	public UITexture iconTexture;

	public UILabel amountLabel;
	public string amountFormat;

	public UILabel nameLabel;
	public UILabel descLabel;

	public GameObject selectObj;

	public bool isShowItemTip = true;
	public bool isSetNameColor = true;

	protected Action<ItemStaticInfo, long, bool> onClickItemAction;
	public ItemStaticInfo ItemStaticInfo { get; protected set; }
	public long Amount { get; protected set; }

	public void SetData(long itemId, long amount = 0, Action<ItemStaticInfo, long,bool> onClickItem = null)
	{
		// Resolves the item by id through DB_Items and passes it to the overload below.
		var data = ConfigManager.inst.DB_Items.GetItem(itemId);
		SetData(data, amount, onClickItem);
	}

	public void SetData(ItemStaticInfo itemStaticInfo, long amount = 0, Action<ItemStaticInfo, long,bool> onClickItem = null)
	{
		this.ItemStaticInfo = itemStaticInfo;
		this.Amount = amount;
		this.onClickItemAction = onClickItem;
		BuilderFactory.Instance.Build(frameTexture, itemStaticInfo.QualityImagePath);
		BuilderFactory.Instance.Build(iconTexture, itemStaticInfo.ImagePath);
		if (null != amountLabel)
		{
			// The label is hidden only when amount is 0 and isShowAmountWhenZero is false; its
			// text is still written either way.
			NGUITools.SetActive(amountLabel.gameObject, isShowAmountWhenZero || 0 != amount);
			if (string.IsNullOrEmpty(amountFormat)) {
				amountLabel.text = amount.ToString();
			}
			else {
				// amountFormat receives the amount as text in {0}, so "x{0}" with 5 shows "x5".
				amountLabel.text = string.Format(amountFormat, amount.ToString());
			}
		}

		if (null != nameLabel)
		{
			nameLabel.text = itemStaticInfo.LocName;
			if (this.isSetNameColor) {
				EquipmentManager.Instance.ConfigQualityLabelWithColor(nameLabel, itemStaticInfo.Quality);
			}
		}

		if (null != descLabel)
		{
			descLabel.text = itemStaticInfo.LocDescription;
		}
        
		// Every SetData call clears the selection marker.
		if (selectObj) {
			NGUITools.SetActive (selectObj, false);
		}
	}
		
	protected virtual void OnClick()
	{
		if (this.isShowItemTip)
			Utils.ShowItemTip(ItemStaticInfo.internalId, transform,0,0,0);
		
		if (this.onClickItemAction != null) {
			this.onClickItemAction (this.ItemStaticInfo, Amount, true);
		}
	}
    
	public virtual void SetSelected(long itemId)
	{
		if (selectObj) {
			// The marker shows only when itemId equals the stored item's internalId.
			NGUITools.SetActive (selectObj, itemId == this.ItemStaticInfo.internalId);
		}
	}

	public virtual void SetSelected(ItemStaticInfo itemStaticInfo)
	{
		SetSelected (itemStaticInfo.internalId);
	}
}
