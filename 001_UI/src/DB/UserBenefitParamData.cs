/*
 * Holds one player's benefit parameters decoded from a server row.
 */
using System.Collections;

namespace DB
{
	/// <summary>
	/// 玩家的增益参数（data里的"user_benefit_param"）：战备物资的总量与剩余，战备投入已投的战力。
	/// </summary>
	public class UserBenefitParamData
	{
		public long uid;
		public long KingdomTrainTotal;
		public long KingdomTrainLeft;
		public long KingdomTrainCostPower;

		/// <summary>
		/// Uses |= so every field is read even after an earlier one reports true, and the result is
		/// true if any field read does.
		/// </summary>
		public bool Decode(Hashtable data)
		{
			bool ret = false;
			ret |= DatabaseTools.UpdateData(data, "uid", ref uid);
			ret |= DatabaseTools.UpdateData(data, "kingdom_train_total", ref KingdomTrainTotal);
			ret |= DatabaseTools.UpdateData(data, "kingdom_train_left", ref KingdomTrainLeft);
			ret |= DatabaseTools.UpdateData(data, "kingdom_train_cost_power", ref KingdomTrainCostPower);
			return ret;
		}
	}
}
