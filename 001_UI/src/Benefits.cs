/*
 * Holds property bonuses keyed by internal ID and turns them into display pairs. Parse fills datas
 * from a hashtable, overwriting any ID seen before. GetBenefitsPairs wraps each entry in a pair
 * that looks up its property definition for ToString.
 */
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 属性加成列：属性internalId -> 数值。
/// </summary>
public class Benefits
{
	public class BenefitValuePair
	{
		public long internalID;
		public float value;
		public PropertyDefinition propertyDefinition;

		public BenefitValuePair(long internalID, float value)
		{
			this.internalID = internalID;
			this.value = value;
			propertyDefinition = ConfigManager.inst.DB_Properties[internalID];
		}

		public override string ToString()
		{
			// Without a property definition only the raw value is shown, such as "0.1".
			if (propertyDefinition == null)
			{
				return value.ToString();
			}
			return propertyDefinition.Name + " " + propertyDefinition.ConvertToDisplayString(value, true, true);
		}
	}

	public Dictionary<long, float> datas = new Dictionary<long, float>();

	public void Parse(object data)
	{
		Hashtable table = data as Hashtable;
		if (table == null)
		{
			return;
		}
		foreach (DictionaryEntry entry in table)
		{
			long internalID = 0;
			float value = 0;
			// Only an entry whose key converts successfully to an ID is stored; other keys are
			// skipped.
			if (DB.DatabaseTools.UpdateData(entry.Key, ref internalID))
			{
				DB.DatabaseTools.UpdateData(entry.Value, ref value);
				datas[internalID] = value;
			}
		}
	}

	/// <summary>
	/// sort为true时按属性internalId升序。
	/// </summary>
	public List<BenefitValuePair> GetBenefitsPairs(bool sort = true)
	{
		List<BenefitValuePair> list = new List<BenefitValuePair>();
		foreach (var pair in datas)
		{
			list.Add(new BenefitValuePair(pair.Key, pair.Value));
		}
		if (sort)
		{
			// Sorting makes the order stable, because dictionary order is not guaranteed.
			list.Sort((a, b) => a.internalID.CompareTo(b.internalID));
		}
		return list;
	}
}
