/*
 * One alliance research's level and donation progress, merged from a server row; Decode reports
 * whether any field reported a change.
 */
using System.Collections;

namespace DB
{
	/// <summary>
	/// 联盟科技的一项（data里的"alliance_tech"，按research_id存）：等级，已捐献与本级所需的捐献。
	/// </summary>
	public class AllianceTechData
	{
		public long researchId;
		public int level;
		/// <summary>
		/// Read together with donationRequired for the current level; both come straight from the
		/// row.
		/// </summary>
		public long donation;
		public long donationRequired;

		public bool Decode(Hashtable data)
		{
			bool ret = false;
			ret |= DatabaseTools.UpdateData(data, "research_id", ref researchId);
			ret |= DatabaseTools.UpdateData(data, "level", ref level);
			ret |= DatabaseTools.UpdateData(data, "donation", ref donation);
			ret |= DatabaseTools.UpdateData(data, "donation_required", ref donationRequired);
			return ret;
		}
	}
}
