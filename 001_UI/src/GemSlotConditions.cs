using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The gem slots of a piece of equipment (the equipment table's "gem_slot_conditions": a list of
/// {"gem_type", "required_lv"}): slot i+1 takes gems of the shape gemType once the piece is
/// enhanced to requiredLv.
/// </summary>
public class GemSlotConditions
{
	public class Condition
	{
		public GemConstant.GemType gemType;
		public int requiredLv;
	}

	public List<Condition> ConditionList = new List<Condition>();

	public void Parse(object data)
	{
		ArrayList list = data as ArrayList;
		if (list == null)
		{
			return;
		}
		foreach (object item in list)
		{
			Hashtable row = item as Hashtable;
			if (row == null)
			{
				continue;
			}
			int gemType = 0;
			int requiredLv = 0;
			DB.DatabaseTools.UpdateData(row, "gem_type", ref gemType);
			DB.DatabaseTools.UpdateData(row, "required_lv", ref requiredLv);
			ConditionList.Add(new Condition { gemType = (GemConstant.GemType)gemType, requiredLv = requiredLv });
		}
	}
}
