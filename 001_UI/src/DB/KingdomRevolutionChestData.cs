using System.Collections;
using System.Collections.Generic;

namespace DB
{
	/// <summary>
	/// The player's kingdom revival chests (data "kingdom_revolution_chest", key uid): how many tasks
	/// are done and which chests are opened.
	/// </summary>
	public class KingdomRevolutionChestData
	{
		public long uid;
		public long CompletedQuestAmount;
		public List<long> OpenedChestList = new List<long>();

		public bool Decode(Hashtable data)
		{
			bool ret = false;
			ret |= DatabaseTools.UpdateData(data, "uid", ref uid);
			ret |= DatabaseTools.UpdateData(data, "completed_quest_amount", ref CompletedQuestAmount);
			ArrayList opened = data["opened_chests"] as ArrayList;
			if (opened != null)
			{
				OpenedChestList.Clear();
				foreach (object id in opened)
				{
					OpenedChestList.Add(System.Convert.ToInt64(id));
				}
				ret = true;
			}
			return ret;
		}
	}
}
