/*
 * Decodes a hero row and answers whether an artifact id is in its equipped list.
 */
using System.Collections;
using System.Collections.Generic;

namespace DB
{
	/// <summary>
	/// 玩家的英雄（data里的"hero"，按uid存）：体力spirit、装备着的神器artifacts（神器id列表）。
	/// </summary>
	public class HeroData
	{
		public long uid;
		public long spirit;
		public int level;
		public List<long> artifacts = new List<long>();

		public EquipmentSlots equipments
		{
			// A new EquipmentSlots for the hero bag and this uid is built on every read.
			get { return new EquipmentSlots(BagType.Hero, uid); }
		}

		public bool IsArtifactEquiped(long artifactId)
		{
			// Ids of zero or below never count as equipped.
			return artifactId > 0 && artifacts.Contains(artifactId);
		}

		public bool Decode(Hashtable data)
		{
			bool ret = false;
			ret |= DatabaseTools.UpdateData(data, "uid", ref uid);
			ret |= DatabaseTools.UpdateData(data, "spirit", ref spirit);
			ret |= DatabaseTools.UpdateData(data, "level", ref level);
			ArrayList list = data["artifacts"] as ArrayList;
			if (list != null)
			{
				// A present list replaces the old one, skipping items that fail to read; its
				// presence alone makes Decode return true.
				artifacts.Clear();
				foreach (object item in list)
				{
					long id = 0;
					if (DatabaseTools.UpdateData(item, ref id))
					{
						artifacts.Add(id);
					}
				}
				ret = true;
			}
			return ret;
		}
	}
}
