namespace DB
{
	/// <summary>
	/// The worn pieces of a bag, by slot: the piece of a slot is the bag's equipped item whose
	/// equipment type is that slot (the inventory rows' "equipped").
	/// </summary>
	public class EquipmentSlots
	{
		private readonly BagType _bagType;
		private readonly long _uid;

		public EquipmentSlots(BagType bagType, long uid)
		{
			_bagType = bagType;
			_uid = uid;
		}

		/// <summary>The item id worn in the slot, 0 when the slot is empty.</summary>
		public long GetSlotEquipID(int slotType)
		{
			foreach (InventoryItemData item in DBManager.inst.GetInventory(_bagType).GetEquippedItemsByID(_uid))
			{
				ConfigEquipmentMainInfo info = item.equipment;
				if (info != null && info.type == slotType)
					return item.itemId;
			}
			return 0;
		}
	}
}
