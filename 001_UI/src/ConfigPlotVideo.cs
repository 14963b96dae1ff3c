/*
 * Plot video lookups by ID or internalId, where a null ID gives null; GetInfoList hands out the
 * stored list itself.
 */
using System.Collections.Generic;

public class ConfigPlotVideo : ConfigBase<PlotVideoInfo>
{
	public PlotVideoInfo GetInfo(string id)
	{
		return id == null ? null : GetData(id);
	}

	public PlotVideoInfo GetInfo(long internalId)
	{
		return GetData(internalId);
	}

	public List<PlotVideoInfo> GetInfoList()
	{
		return m_infoList;
	}
}
