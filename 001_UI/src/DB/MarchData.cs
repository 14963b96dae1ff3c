/*
 * Holds one march decoded from a server row and derives its timing and map position from it.
 * Decode fills the fields key by key, reading locations through DecodeLocation and the dragon and
 * troops through their own decoders. The position properties convert the kingdom coordinates with
 * the map of worldId on every read, and CurrentPosition interpolates between them using server
 * time and timeDuration.
 */
using System;
using System.Collections;
using UnityEngine;

namespace DB
{
	/// <summary>
	/// 一支行军（data里的"march"），按march_id存：谁的、什么类型、从哪到哪、何时出发何时到达、带的兵和龙。
	/// 位置是王国坐标，"start"/"end"/"target"各为{k,x,y}；没有target时即终点。
	/// </summary>
	public class MarchData
	{
		/// <summary>
		/// State is a bit set; IsReturn tests several return bits at once.
		/// </summary>
		[Flags]
		public enum MarchState
		{
			none = 0,
			marching = 1,
			MOVING_BACK = 1 << 1,
			MOVING_POST_RALLY = 1 << 2,
			MOVING_NEWSYSTEM = 1 << 3,
			MOVING_BACK_NEWSYSTEM = 1 << 4,
			STAGEING = 1 << 5,
			MOVE_RETURN = 1 << 6,
			gathering = 1 << 7,
			reinforcing = 1 << 8,
			encamping = 1 << 9,
			holding_kingdom_building = 1 << 10,
			done = 1 << 11,
		}

		public enum MarchType
		{
			none,
			attack,
			scout,
			reinforce,
			gather,
			encamp,
			trade,
			trade_warehouse,
			rally_attack,
			gve_rally_attack,
			rab_rally_attack,
			monster_attack,
		}

		/// <summary>
		/// 行军的时长：duration秒及其倒数（按秒算进度）。
		/// </summary>
		public struct TimeDuration
		{
			public long duration;
			public double oneOverTimeDuration;
		}

		public long marchId;
		public long ownerUid;
		public string ownerUserName;
		public long ownerCityId;
		public long ownerAllianceId;
		public long worldId;
		public long rallyId;
		public long targetUid;
		public long targetAllianceId;
		public MarchType type;
		public MarchState state;
		public Coordinate startLocation;
		public Coordinate endLocation;
		public Coordinate targetLocation;
		public long startTime;
		public long endTime;
		public bool withDragon;
		public bool superDefend;
		public DragonInfo dragon = new DragonInfo();
		public TroopsInfo troopsInfo = new TroopsInfo();
		public Hashtable battleLog;

		public TimeDuration timeDuration
		{
			get
			{
				TimeDuration ret = new TimeDuration();
				// The duration is at least 1 second, so the inverse never divides by zero, even
				// when end_time is not after start_time.
				ret.duration = Math.Max(1, endTime - startTime);
				ret.oneOverTimeDuration = 1.0 / ret.duration;
				return ret;
			}
		}

		/// <summary>正在回城（或回集结点）的行军。</summary>
		public bool IsReturn
		{
			get { return (state & (MarchState.MOVING_BACK | MarchState.MOVE_RETURN | MarchState.MOVING_BACK_NEWSYSTEM)) != 0; }
		}

		public bool IsSuperDefend()
		{
			return superDefend;
		}

		/// <summary>行军所在的地图。</summary>
		public DynamicMapData MapData
		{
			get { return MapUtils.GetMapData(worldId); }
		}

		public Vector3 startPosition
		{
			get { return MapData.ConvertTileKXYToWorldPosition(startLocation); }
		}

		public Vector3 endPosition
		{
			get { return MapData.ConvertTileKXYToWorldPosition(endLocation); }
		}

		/// <summary>按服务器时间在起点与终点之间插值的当前位置。</summary>
		public Vector3 CurrentPosition
		{
			get
			{
				// Example: start 100, end 160 and server time 130 give (130 - 100) / 60 = 0.5,
				// which is halfway. Clamp01 keeps the march at its start before departure and at
				// its end after arrival.
				float t = (float)((NetServerTime.inst.ServerTimestamp - startTime) * timeDuration.oneOverTimeDuration);
				return Vector3.Lerp(startPosition, endPosition, Mathf.Clamp01(t));
			}
		}

		public string loc_marchState
		{
			// The key is built from the lowercased enum name; ToString writes a combined flags
			// value as names joined with commas.
			get { return Utils.XLAT("march_state_" + state.ToString().ToLowerInvariant()); }
		}

		/// <summary>部队的总负重，每个兵计1。</summary>
		public long CalculateTroopLoad()
		{
			return troopsInfo.totalCount;
		}

		/// <summary>两点之间的行军秒数：距离（格，x为半格）除以速度（格/秒），至少1秒。</summary>
		public static int CalcMarchTime(Coordinate from, Coordinate to, float speed)
		{
			// A speed of zero or less returns 0 rather than dividing.
			if (speed <= 0)
			{
				return 0;
			}
			// Example: from (0,0) to (8,3) gives dx 4, dy 3 and distance 5; at speed 2 that is
			// ceil(2.5) = 3 seconds, and the same start and end still give 1 second.
			double dx = (to.X - from.X) * 0.5;
			double dy = to.Y - from.Y;
			double distance = Math.Sqrt(dx * dx + dy * dy);
			return Math.Max(1, (int)Math.Ceiling(distance / speed));
		}

		public bool Decode(Hashtable data)
		{
			bool ret = false;
			ret |= DatabaseTools.UpdateData(data, "march_id", ref marchId);
			ret |= DatabaseTools.UpdateData(data, "uid", ref ownerUid);
			ret |= DatabaseTools.UpdateData(data, "user_name", ref ownerUserName);
			ret |= DatabaseTools.UpdateData(data, "city_id", ref ownerCityId);
			ret |= DatabaseTools.UpdateData(data, "alliance_id", ref ownerAllianceId);
			ret |= DatabaseTools.UpdateData(data, "world_id", ref worldId);
			ret |= DatabaseTools.UpdateData(data, "rally_id", ref rallyId);
			ret |= DatabaseTools.UpdateData(data, "target_uid", ref targetUid);
			ret |= DatabaseTools.UpdateData(data, "target_alliance_id", ref targetAllianceId);
			ret |= DatabaseTools.UpdateData(data, "type", ref type);
			ret |= DatabaseTools.UpdateData(data, "state", ref state);
			ret |= DatabaseTools.UpdateData(data, "start_time", ref startTime);
			ret |= DatabaseTools.UpdateData(data, "end_time", ref endTime);
			ret |= DatabaseTools.UpdateData(data, "with_dragon", ref withDragon);
			ret |= DatabaseTools.UpdateData(data, "super_defend", ref superDefend);
			ret |= DecodeLocation(data["start"] as Hashtable, ref startLocation);
			ret |= DecodeLocation(data["end"] as Hashtable, ref endLocation);
			// This runs after end is decoded, so the fallback uses the new end. A march that has
			// never had a target takes its end as target, and this fallback does not count as a
			// change.
			if (!DecodeLocation(data["target"] as Hashtable, ref targetLocation) && targetLocation.Equals(default(Coordinate)))
			{
				targetLocation = endLocation;
			}
			if (data["dragon"] is Hashtable)
			{
				ret |= dragon.Decode(data["dragon"] as Hashtable);
			}
			if (data["troops"] is Hashtable)
			{
				ret |= troopsInfo.Decode(data["troops"] as Hashtable);
			}
			// battle_log counts as a change whenever the key exists; a value that is not a table
			// sets battleLog to null.
			if (data.ContainsKey("battle_log"))
			{
				battleLog = data["battle_log"] as Hashtable;
				ret = true;
			}
			return ret;
		}

		static bool DecodeLocation(Hashtable data, ref Coordinate location)
		{
			// A missing location table leaves the coordinate unchanged and reports no change.
			if (data == null)
			{
				return false;
			}
			bool ret = false;
			ret |= DatabaseTools.UpdateData(data, "k", ref location.K);
			ret |= DatabaseTools.UpdateData(data, "x", ref location.X);
			ret |= DatabaseTools.UpdateData(data, "y", ref location.Y);
			return ret;
		}
	}
}
