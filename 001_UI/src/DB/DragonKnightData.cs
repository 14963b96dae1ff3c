using System.Collections;

namespace DB
{
	/// <summary>
	/// 龙骑士（data里的"dragon_knight"，按uid存）：等级Level、体力Spirit。
	/// </summary>
	public class DragonKnightData
	{
		public long uid;
		public int Level;
		public long Spirit;

		public EquipmentSlots equipments
		{
			get { return new EquipmentSlots(BagType.DragonKnight, uid); }
		}

		public bool Decode(Hashtable data)
		{
			bool ret = false;
			ret |= DatabaseTools.UpdateData(data, "uid", ref uid);
			ret |= DatabaseTools.UpdateData(data, "level", ref Level);
			ret |= DatabaseTools.UpdateData(data, "spirit", ref Spirit);
			return ret;
		}
	}
}
