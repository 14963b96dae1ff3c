/*
 * Holds a player's tactics book counts and book job id; Decode reports a change when UpdateData
 * returns true for any of its four keys.
 */
using System.Collections;

namespace DB
{
	/// <summary>
	/// 玩家的战术书（data里的"tactics"），按uid存：current_book 未用的书，total_book 做过的书，book_job_id 正在做书的任务。
	/// </summary>
	public class TacticsData
	{
		public long uid;
		public long current_book;
		public long total_book;
		public long book_job_id;

		public bool Decode(Hashtable data)
		{
			bool ret = false;
			ret |= DatabaseTools.UpdateData(data, "uid", ref uid);
			ret |= DatabaseTools.UpdateData(data, "current_book", ref current_book);
			ret |= DatabaseTools.UpdateData(data, "total_book", ref total_book);
			ret |= DatabaseTools.UpdateData(data, "book_job_id", ref book_job_id);
			return ret;
		}
	}
}
