/*
 * Decodes the dragon carried by a march into its level, tendency and phantom flag, and reports
 * whether any of them changed.
 */
using System.Collections;

namespace DB
{
	/// <summary>
	/// 行军带的龙（march行里的"dragon"）：等级、倾向、是否幻影。
	/// </summary>
	public class DragonInfo
	{
		public long level;
		public DragonData.Tendency tendency;
		public bool isPhantom;

		public bool Decode(Hashtable data)
		{
			bool ret = false;
			ret |= DatabaseTools.UpdateData(data, "level", ref level);
			ret |= DatabaseTools.UpdateData(data, "tendency", ref tendency);
			ret |= DatabaseTools.UpdateData(data, "is_phantom", ref isPhantom);
			return ret;
		}
	}
}
