/// <summary>
/// 物品的种类（普通物品、英雄/龙骑士的装备与图纸），由装备表与图纸表判断。
/// </summary>
public class AuctionHelper
{
	public enum AuctionItemType
	{
		PROPS,
		EQUIPMENT,
		EQUIPMENT_SCROLL,
		DK_EQUIPMENT,
		DK_EQUIPMENT_SCROLL,
	}

	static AuctionHelper _instance;

	public static AuctionHelper Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new AuctionHelper();
			}
			return _instance;
		}
	}

	/// <summary>
	/// Checks hero equipment, dragon knight equipment, hero scrolls and then dragon knight scrolls,
	/// returning the first that knows the id. Equipment tables are looked up by their own id and
	/// scroll tables by item id.
	/// </summary>
	public AuctionItemType GetAuctionItemType(long itemId)
	{
		if (ConfigManager.inst.GetEquipmentMain(BagType.Hero).GetData(itemId) != null)
		{
			return AuctionItemType.EQUIPMENT;
		}
		if (ConfigManager.inst.GetEquipmentMain(BagType.DragonKnight).GetData(itemId) != null)
		{
			return AuctionItemType.DK_EQUIPMENT;
		}
		if (ConfigManager.inst.GetEquipmentScroll(BagType.Hero).GetDataByItemID(itemId) != null)
		{
			return AuctionItemType.EQUIPMENT_SCROLL;
		}
		if (ConfigManager.inst.GetEquipmentScroll(BagType.DragonKnight).GetDataByItemID(itemId) != null)
		{
			return AuctionItemType.DK_EQUIPMENT_SCROLL;
		}
		// An id that none of the four tables knows counts as an ordinary item.
		return AuctionItemType.PROPS;
	}
}
