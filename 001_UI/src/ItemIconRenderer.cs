/*
 * Draws an item icon with a quality frame and an optional count. The id overload classifies the id
 * through AuctionHelper and loads the static item's image. For equipment and equipment scrolls it
 * derives the frame from the base equipment's quality, and scrolls also get a scroll overlay and a
 * smaller image. The path overload just draws the given textures. Both overloads first hide the
 * equipment frames so a reused renderer drops the previous item's frame, and the stored id drives
 * the press, release and click tip handlers.
 */
using UnityEngine;

public class ItemIconRenderer : MonoBehaviour
{
	public UITexture itemTexture;
	public UISprite normalItemFrame;
	public UISprite equipmentScrollItemFrame;
	public UITexture equipmentItemFrame;
	public UILabel labelCount;

	private long _itemId;
	private AuctionHelper.AuctionItemType _itemType;
	private bool _useWidgetSetting;
	private string _frameImagePrefix;

	/// <summary>
	/// Setting ItemId redraws with the default arguments: an empty prefix, no widget setting and no
	/// counter.
	/// </summary>
	public long ItemId
	{
		set
		{
			_itemId = value;
			this.SetData (_itemId);
		}
		get{ return _itemId; }
	}

	public void SetData(long itemId,
	                    string frameImagePrefix = "",
	                    bool useWidgetSetting = false,
	                    int count = 0)
	{
		HideItemFrames ();
		_frameImagePrefix = frameImagePrefix;
		_useWidgetSetting = useWidgetSetting;
		this.itemTexture.gameObject.SetActive (false);
		ItemStaticInfo staticItemInfo = null;
		_itemType = AuctionHelper.Instance.GetAuctionItemType (itemId);
		_itemId = itemId;

		switch (_itemType) {
		case AuctionHelper.AuctionItemType.PROPS:
		case AuctionHelper.AuctionItemType.EQUIPMENT:
		case AuctionHelper.AuctionItemType.EQUIPMENT_SCROLL:
		case AuctionHelper.AuctionItemType.DK_EQUIPMENT:
		case AuctionHelper.AuctionItemType.DK_EQUIPMENT_SCROLL:
		{
			staticItemInfo = ConfigManager.inst.DB_Items.GetItem (itemId);
			break;
		}
		}
		if (staticItemInfo != null) {
			// Skips reloading when the current texture's name already equals the item's image,
			// e.g. when the same id is set twice.
			if (this.itemTexture.mainTexture == null || this.itemTexture.mainTexture.name != staticItemInfo.Image) {
				BuilderFactory.Instance.HandyBuild (this.itemTexture, staticItemInfo.ImagePath, null, true, _useWidgetSetting);
			}

			// Props keep the Hero default, which only the equipment branches below read.
			BagType bagType = BagType.Hero;
			switch (_itemType) {
			case AuctionHelper.AuctionItemType.EQUIPMENT:
			case AuctionHelper.AuctionItemType.EQUIPMENT_SCROLL:
			{
				bagType = BagType.Hero;
				break;
			}
			case AuctionHelper.AuctionItemType.DK_EQUIPMENT:
			case AuctionHelper.AuctionItemType.DK_EQUIPMENT_SCROLL:
			{
				bagType = BagType.DragonKnight;
				break;
			}
			}

			if (_itemType == AuctionHelper.AuctionItemType.EQUIPMENT || _itemType == AuctionHelper.AuctionItemType.DK_EQUIPMENT) {
				// The property key is the item id followed by "_0"; e.g. item 1200 is looked up as
				// "1200_0".
				FeedEquipmentData (staticItemInfo.ID + "_" + 0, bagType);
			} else if (_itemType == AuctionHelper.AuctionItemType.EQUIPMENT_SCROLL || _itemType == AuctionHelper.AuctionItemType.DK_EQUIPMENT_SCROLL) {
				// A scroll finds its equipment through its internal id, and the frame uses that
				// equipment's key, not the scroll's. The scroll image then replaces the item image
				// at 0.72 scale.
				ConfigEquipmentScrollInfo scrollInfo = ConfigManager.inst.GetEquipmentScroll(bagType).GetDataByItemID (staticItemInfo.internalId);
				if (scrollInfo != null) {
					ConfigEquipmentMainInfo mainInfo = ConfigManager.inst.GetEquipmentMain(bagType).GetData(scrollInfo.equipmenID);
					if (mainInfo != null) {
						FeedEquipmentData (mainInfo.ID + "_" + 0, bagType);

						NGUITools.SetActive (this.equipmentScrollItemFrame.gameObject, true);
						BuilderFactory.Instance.HandyBuild (this.itemTexture, scrollInfo.ImagePath (bagType), null, true, _useWidgetSetting);
						this.itemTexture.transform.localScale = new Vector3(0.72f, 0.72f, 1f);
					}
				}
			}
		}

		// With the default empty prefix, the sprite frame is hidden and the texture frame is shown
		// and given a background for this id, props included.
		if (string.IsNullOrEmpty (_frameImagePrefix)) {
			NGUITools.SetActive(this.normalItemFrame.gameObject, false);
			NGUITools.SetActive(this.equipmentItemFrame.gameObject, true);

			Utils.SetItemBackground (this.equipmentItemFrame, _itemId);
		}

		this.itemTexture.gameObject.SetActive (true);

		if (this.labelCount != null) {
			// A count of 0 or less hides the counter.
			bool showCounter = count > 0;
			this.labelCount.gameObject.SetActive (showCounter);
			if (showCounter) {
				this.labelCount.text = count.ToString ();
			}
		}
	}

	/// <summary>
	/// Draws from explicit paths. The frame texture shows only when a frame path is given, and no
	/// id is stored, so tips keep using the last id set.
	/// </summary>
	public void SetData(string texturePath, string frameTexturePath = ""){
		HideItemFrames ();
		this.itemTexture.gameObject.SetActive (false);
		BuilderFactory.Instance.HandyBuild (this.itemTexture, texturePath, null);
		this.itemTexture.gameObject.SetActive (true);

		if (!string.IsNullOrEmpty (frameTexturePath)) {
			NGUITools.SetActive(this.normalItemFrame.gameObject, false);
			NGUITools.SetActive(this.equipmentItemFrame.gameObject, true);
			BuilderFactory.Instance.HandyBuild(this.equipmentItemFrame, frameTexturePath, null);
		}
	}

	private void FeedEquipmentData(string equipmentId, BagType bagType)
	{
		ConfigEquipmentPropertyInfo propertyInfo = ConfigManager.inst.GetEquipmentProperty (bagType).GetData(equipmentId);

		if (propertyInfo != null) {
			// Built only to read its equipment info's quality frame image for the current prefix;
			// the other numeric fields are zero.
			EquipmentComponentData equipmentData = new EquipmentComponentData (propertyInfo.equipID, 0L, bagType, 0L);
			if (equipmentData != null) {
				BuilderFactory.Instance.HandyBuild(this.equipmentItemFrame, equipmentData.equipmentInfo.GetQualityImagePathByPrefix(_frameImagePrefix), null, true, false);
				NGUITools.SetActive(this.equipmentItemFrame.gameObject, true);
			}
		}
	}

	public void OnPressHandler()
	{
		// Press starts a delayed tip and release cancels it, while a click shows one at once; all
		// three use the last id set.
		Utils.DelayShowTip (_itemId, this.transform);
	}

	public void OnReleaseHandler()
	{
		Utils.StopShowItemTip ();
	}

	public void OnClickHandler()
	{
		Utils.ShowItemTip (_itemId, this.transform);
	}

	/// <summary>
	/// Lets go of the icon's texture, before the renderer is destroyed.
	/// </summary>
	public void Release()
	{
		this.itemTexture.mainTexture = null;
	}

	private void HideItemFrames()
	{
		NGUITools.SetActive(this.equipmentItemFrame.gameObject, false);
		NGUITools.SetActive(this.equipmentScrollItemFrame.gameObject, false);
	}
}
