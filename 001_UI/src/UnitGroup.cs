/*
 * Reads a hashtable of id and amount pairs into records and hands out that list, sorted by id.
 * Input that is not a hashtable leaves the list unchanged.
 */
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 配表部队列：兵种internalId -> 数量。
/// </summary>
public class UnitGroup
{
	public class UnitRecord
	{
		public long internalId;
		public int value;

		public UnitRecord(long internalId, int value)
		{
			this.internalId = internalId;
			this.value = value;
		}
	}

	List<UnitRecord> _units = new List<UnitRecord>();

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
			int value = 0;
			// Only the key's conversion decides whether an entry is kept. The value's conversion
			// result is ignored.
			if (DB.DatabaseTools.UpdateData(entry.Key, ref internalID))
			{
				DB.DatabaseTools.UpdateData(entry.Value, ref value);
				_units.Add(new UnitRecord(internalID, value));
			}
		}
		// Hashtable enumeration order is unspecified, so this sort gives callers ascending id
		// order.
		_units.Sort((a, b) => a.internalId.CompareTo(b.internalId));
	}

	public List<UnitRecord> GetUnitList()
	{
		return _units;
	}
}
