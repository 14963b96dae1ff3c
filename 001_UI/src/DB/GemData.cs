using System.Collections;

namespace DB
{
	/// <summary>
	/// One stack of gems of the player (data "gem", key "gem_id"): its gem table row (config_id),
	/// level, experience, how many, what holds it (slot_type) and whether it sits in a slot.
	/// </summary>
	public class GemData
	{
		public long ID;
		public long uid;
		public long ConfigId;
		public int Level;
		public long Exp;
		public long Quantity;
		public int slotType;
		public bool Inlaid;

		public GemConstant.SlotType SlotType
		{
			get { return (GemConstant.SlotType)slotType; }
		}

		/// <summary>The shape of the gem, from its gem table row.</summary>
		public GemConstant.GemType GemType
		{
			get
			{
				ConfigEquipmentGemInfo info = ConfigManager.inst.DB_EquipmentGem.GetData(ConfigId);
				return info != null ? info.GemType : GemConstant.GemType.NONE;
			}
		}

		public bool Decode(Hashtable data)
		{
			bool ret = false;
			ret |= DatabaseTools.UpdateData(data, "gem_id", ref ID);
			ret |= DatabaseTools.UpdateData(data, "uid", ref uid);
			ret |= DatabaseTools.UpdateData(data, "config_id", ref ConfigId);
			ret |= DatabaseTools.UpdateData(data, "level", ref Level);
			ret |= DatabaseTools.UpdateData(data, "exp", ref Exp);
			ret |= DatabaseTools.UpdateData(data, "quantity", ref Quantity);
			ret |= DatabaseTools.UpdateData(data, "slot_type", ref slotType);
			ret |= DatabaseTools.UpdateData(data, "inlaid", ref Inlaid);
			return ret;
		}
	}
}
