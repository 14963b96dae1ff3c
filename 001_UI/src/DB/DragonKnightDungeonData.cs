/*
 * Decodes a dungeon save row into uid, chapter, stage and level, and returns true when any of
 * these four fields changed.
 */
using System.Collections;

namespace DB
{
	/// <summary>
	/// 龙骑士地下城的存档（data里的"dragon_knight_dungeon"，按uid存）：所在章节、关卡和层数（层数为0时没有存档）。
	/// </summary>
	public class DragonKnightDungeonData
	{
		public long uid;
		public long Chapter;
		public long Stage;
		public long Level;

		public bool Decode(Hashtable data)
		{
			bool ret = false;
			ret |= DatabaseTools.UpdateData(data, "uid", ref uid);
			ret |= DatabaseTools.UpdateData(data, "chapter", ref Chapter);
			ret |= DatabaseTools.UpdateData(data, "stage", ref Stage);
			ret |= DatabaseTools.UpdateData(data, "level", ref Level);
			return ret;
		}
	}
}
