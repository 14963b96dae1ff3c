/*
 * Variant of the item widget that uses a round frame. SetRoundData repeats SetData's steps except
 * for the frame. With useRound set, it builds frameTexture from the item's round quality image.
 * Otherwise it leaves frameTexture alone and tints SpriteFrame and SpriteVFX with the quality
 * color from EquipmentManager.
 */
using System;
using UnityEngine;

public class ItemStaticInfoRoundComponent : ItemStaticInfoComponent
{
	public UISprite SpriteFrame;
	public SpriteRenderer SpriteVFX;

	[Header("Self")]
	public bool useRound = true;

	public void SetRoundData(long itemId, long amount = 0, Action<ItemStaticInfo, long,bool> onClickItem = null)
	{
		var data = ConfigManager.inst.DB_Items.GetItem(itemId);
		SetRoundData(data, amount, onClickItem);
	}

	public void SetRoundData(ItemStaticInfo itemStaticInfo, long amount = 0, Action<ItemStaticInfo, long,bool> onClickItem = null)
	{
		this.ItemStaticInfo = itemStaticInfo;
		this.Amount = amount;
		this.onClickItemAction = onClickItem;
		// Each call applies only one frame style, so the frame objects for the other style keep
		// whatever they showed before.
		if (useRound) {
			if (null != frameTexture) {
				BuilderFactory.Instance.Build(frameTexture, itemStaticInfo.QualityImagePathRound);
			}
		} else {
			if (null != SpriteFrame) {
				SpriteFrame.color = EquipmentManager.Instance.GetColorWithQuality (itemStaticInfo.Quality);
			}
			if (null != SpriteVFX) {
				SpriteVFX.color = EquipmentManager.Instance.GetColorWithQuality (itemStaticInfo.Quality);
			}
		}

		BuilderFactory.Instance.Build(iconTexture, itemStaticInfo.ImagePath);
		if (null != amountLabel)
		{
			NGUITools.SetActive(amountLabel.gameObject, isShowAmountWhenZero || 0 != amount);
			if (string.IsNullOrEmpty(amountFormat)) {
				amountLabel.text = amount.ToString();
			}
			else {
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

		// Selection is always cleared once new data is set.
		NGUITools.SetActive (selectObj, false);
	}
}
