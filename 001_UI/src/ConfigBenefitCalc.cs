/// <summary>
/// 加成计算：数值乘以(1 + 该计算键所列属性在玩家身上的加成总和)；加成值自带正负（如减少花费为负）。
/// </summary>
public class ConfigBenefitCalc : ConfigBase<BenefitCalcInfo>
{
	/// <summary>
	/// 计算时附带的来源（龙、神殿）。服务器给的加成总值已含各来源，这里不再区分。
	/// </summary>
	public enum CalcOption
	{
		none,
		dragonAttack,
		dragonAttackMonster,
		dragonDefense,
		dragonGather,
		excludeTemple,
	}

	/// <summary>
	/// 计算键不存在时原样返回。
	/// </summary>
	public float GetFinalData(float baseValue, string calcKey, CalcOption option = CalcOption.none)
	{
		BenefitCalcInfo info = calcKey != null ? GetData(calcKey) : null;
		if (info == null)
		{
			return baseValue;
		}
		// Sum of the listed benefits' totals; an empty list leaves the value unchanged.
		float total = 0;
		foreach (string benefitId in info.BenefitIds)
		{
			// Each id is trimmed first, so spaces around the ids in the list don't matter.
			total += DB.DBManager.inst.DB_Local_Benefit.Get(benefitId.Trim()).total;
		}
		// Example: a base of 100 with benefits 0.2 and -0.05 gives 100 × 1.15 = 115.
		return baseValue * (1 + total);
	}

	public enum UnitCalcType
	{
		calc_load,
	}

	/// <summary>一个兵种加成后的数值（calc_load：单兵负重）。</summary>
	public struct UnitFinalStruct
	{
		public float load;
	}

	/// <summary>兵种的单兵负重乘以该兵种类别的负重加成（计算键"calc_&lt;类别&gt;_load"）；兵种不存在时为0。</summary>
	public UnitFinalStruct GetUnitFinalData(string troopId, UnitCalcType type)
	{
		UnitFinalStruct ret = new UnitFinalStruct();
		Unit_StatisticsInfo unit = ConfigManager.inst.DB_Unit_Statistics.GetData(troopId);
		if (unit != null && type == UnitCalcType.calc_load)
		{
			// Example: a troop of class "class_x" uses the key "calc_x_load" on its
			// GatherCapacity.
			ret.load = GetFinalData(unit.GatherCapacity, string.Format("{0}_load", unit.Troop_Class_ID.Replace("class_", "calc_")));
		}
		return ret;
	}
}
