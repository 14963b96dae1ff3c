/*
 * Holds one territory block and tests whether a map coordinate falls inside it.
 */
using System;
using System.Collections;

namespace DB
{
	/// <summary>
	/// 联盟领地的一块（data里的"zone_border"，按border_id存）：以(k,x,y)为中心、半径radius格的菱形。
	/// </summary>
	public class ZoneBorderData
	{
		public long borderId;
		public long allianceId;
		public Coordinate Location;
		public long radius;

		public bool Contains(Coordinate location)
		{
			// Requires the same kingdom and a Manhattan distance of at most twice the radius: with
			// radius 3 around (10,10), (13,12) is at distance 5 and inside, while (14,13) is at 7
			// and outside.
			return location.K == Location.K && Math.Abs(location.X - Location.X) + Math.Abs(location.Y - Location.Y) <= 2 * radius;
		}

		public bool Decode(Hashtable data)
		{
			bool ret = false;
			ret |= DatabaseTools.UpdateData(data, "border_id", ref borderId);
			ret |= DatabaseTools.UpdateData(data, "alliance_id", ref allianceId);
			ret |= DatabaseTools.UpdateData(data, "k", ref Location.K);
			ret |= DatabaseTools.UpdateData(data, "x", ref Location.X);
			ret |= DatabaseTools.UpdateData(data, "y", ref Location.Y);
			ret |= DatabaseTools.UpdateData(data, "radius", ref radius);
			return ret;
		}
	}
}
