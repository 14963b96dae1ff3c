/*
 * Holds one city row and refreshes it in place from server rows. Scalar fields go through
 * UpdateData. The nested tables (resources, buildings, the troop and hospital tables, march sets,
 * artifacts and statues) are decoded only when the row carries them. Most nested tables are
 * rebuilt whole when present, so a key that is missing from a new table drops its old entry. The
 * artifact and march-set helpers only read what Decode last stored.
 */
using System.Collections;
using System.Collections.Generic;

namespace DB
{
	/// <summary>
	/// 城市（data里的"city"），按city_id存。
	/// </summary>
	public class CityData
	{
		public long cityId;
		public long uid;
		public long level;
		/// <summary>The city's (stronghold's) level.</summary>
		public long CityLevel
		{
			// Reads the same level field that Decode fills from "level".
			get { return level; }
		}
		public Coordinate cityLocation;
		public CityResourceInfo resources = new CityResourceInfo();
		public CityBuildingsInfo buildings = new CityBuildingsInfo();
		/// <summary>城市外观（装饰）id，没有时为空。</summary>
		public string decoration;
		/// <summary>"artifacts"：神器id -> {type, cd_end}。</summary>
		public Hashtable artifacts = new Hashtable();
		/// <summary>"avalon_artifacts"：神器宝库的槽位 -> 所装神器的item_id。</summary>
		public Dictionary<long, long> ArtifactsDic = new Dictionary<long, long>();
		/// <summary>"building_statues"：建筑id -> 所嵌神像的item_id。</summary>
		public Dictionary<long, long> BuildingStatueDic = new Dictionary<long, long>();
		/// <summary>和平盾与活动免战的job id（没有时为0）。</summary>
		public int marchSlot;

		/// <summary>一套保存的出征配置：带不带龙、各兵种的数量。</summary>
		public class MarchSetData
		{
			public bool isDragonIn;
			public Dictionary<string, int> troops = new Dictionary<string, int>();
		}

		/// <summary>解锁的出征配置槽数（"march_set_slot"）与各槽保存的配置（"march_sets"：槽号(从1起) -> {with_dragon, troops}）。</summary>
		public int marchSetSlot;
		public Dictionary<int, MarchSetData> marchSets = new Dictionary<int, MarchSetData>();

		/// <summary>
		/// Returns the slot count from "march_set_slot", not the number of saved sets in marchSets.
		/// </summary>
		public int GetSetMarchSlot()
		{
			return marchSetSlot;
		}

		/// <summary>槽号从1起；该槽没有保存配置时为null。</summary>
		public MarchSetData GetMarchSetData(int index)
		{
			// TryGetValue leaves data as null when the slot is missing, which gives the documented
			// null result.
			MarchSetData data = null;
			marchSets.TryGetValue(index, out data);
			return data;
		}
		public long peaceShieldJobId;
		public long activityShieldJobId;
		/// <summary>联盟1v1医院：伤兵（"ava_troops"）、治疗job id与死亡总数。</summary>
		public CityHospitalTroopsInfo avaTroops = new CityHospitalTroopsInfo();
		public CityTroopsInfo cityTroops = new CityTroopsInfo();
		public CityTroopsInfo totalTroops = new CityTroopsInfo();
		public CityHospitalTroopsInfo hospitalTroops = new CityHospitalTroopsInfo();
		public long avaHospitalHealJob;
		public long avaHospitalDeadTotal;

		/// <summary>该类型（如"space_sword"）神器的id，没有时为0。</summary>
		public long GetSpecificArtifact(string type)
		{
			// Hashtable enumeration order is unspecified, so when several artifacts share a type,
			// which id is returned is not fixed.
			foreach (DictionaryEntry entry in artifacts)
			{
				Hashtable artifact = entry.Value as Hashtable;
				long id = 0;
				// Entries are skipped when the value is not a Hashtable, the type differs, or the
				// key does not parse as a number.
				if (artifact != null && type.Equals(artifact["type"]) && DatabaseTools.UpdateData(entry.Key, ref id))
				{
					return id;
				}
			}
			return 0;
		}

		/// <summary>该神器在城里且冷却已过。</summary>
		public bool HasAvailableArtifact(long artifactId)
		{
			// The artifacts table is keyed by the id's string form, so a lookup by the number
			// itself would miss.
			Hashtable artifact = artifacts[artifactId.ToString()] as Hashtable;
			long cdEnd = 0;
			DatabaseTools.UpdateData(artifact, "cd_end", ref cdEnd);
			// For a present artifact whose cd_end is 1000 and a server time of 1200 the result is
			// true; for a cd_end of 1300 it is false.
			return artifact != null && cdEnd <= NetServerTime.inst.ServerTimestamp;
		}

		public bool Decode(Hashtable data)
		{
			// Every `ret |=` evaluates its call, so all scalar keys are read even after one has
			// reported true.
			bool ret = false;
			ret |= DatabaseTools.UpdateData(data, "city_id", ref cityId);
			ret |= DatabaseTools.UpdateData(data, "uid", ref uid);
			ret |= DatabaseTools.UpdateData(data, "level", ref level);
			ret |= DatabaseTools.UpdateData(data, "k", ref cityLocation.K);
			ret |= DatabaseTools.UpdateData(data, "x", ref cityLocation.X);
			ret |= DatabaseTools.UpdateData(data, "y", ref cityLocation.Y);
			// resources and buildings are decoded into the existing objects instead of replacing
			// them.
			if (data.ContainsKey("resources"))
			{
				ret |= resources.Decode(data["resources"] as Hashtable);
			}
			if (data.ContainsKey("buildings"))
			{
				ret |= buildings.Decode(data["buildings"] as Hashtable);
			}
			ret |= DatabaseTools.UpdateData(data, "decoration", ref decoration);
			ret |= DatabaseTools.UpdateData(data, "march_slot", ref marchSlot);
			ret |= DatabaseTools.UpdateData(data, "march_set_slot", ref marchSetSlot);
			// When "march_sets" is a Hashtable, the old sets are cleared and rebuilt. A row
			// without it keeps the sets from before.
			if (data["march_sets"] is Hashtable)
			{
				marchSets.Clear();
				foreach (DictionaryEntry entry in (Hashtable)data["march_sets"])
				{
					int index = 0;
					Hashtable row = entry.Value as Hashtable;
					// Skips slots whose value is not a Hashtable or whose key does not parse as an
					// int.
					if (row == null || !DatabaseTools.UpdateData(entry.Key, ref index))
						continue;
					MarchSetData set = new MarchSetData();
					// with_dragon stays false when the slot row lacks it.
					DatabaseTools.UpdateData(row, "with_dragon", ref set.isDragonIn);
					if (row["troops"] is Hashtable)
					{
						foreach (DictionaryEntry troop in (Hashtable)row["troops"])
						{
							int count = 0;
							// The count is stored whatever UpdateData reports, so a troop key in
							// the row is never dropped from the set.
							DatabaseTools.UpdateData(troop.Value, ref count);
							set.troops[troop.Key.ToString()] = count;
						}
					}
					marchSets[index] = set;
				}
				// Any march_sets table marks the city as updated, even an empty one or one whose
				// slots were all skipped.
				ret = true;
			}
			ret |= DatabaseTools.UpdateData(data, "peace_shield_job_id", ref peaceShieldJobId);
			ret |= DatabaseTools.UpdateData(data, "activity_shield_job_id", ref activityShieldJobId);
			// Each troop table is decoded only when present as a Hashtable; its Decode rebuilds
			// the whole dictionary.
			if (data["troops"] is Hashtable)
			{
				ret |= cityTroops.Decode((Hashtable)data["troops"]);
			}
			if (data["total_troops"] is Hashtable)
			{
				ret |= totalTroops.Decode((Hashtable)data["total_troops"]);
			}
			if (data["hospital_troops"] is Hashtable)
			{
				ret |= hospitalTroops.Decode((Hashtable)data["hospital_troops"]);
			}
			if (data["ava_troops"] is Hashtable)
			{
				ret |= avaTroops.Decode((Hashtable)data["ava_troops"]);
			}
			ret |= DatabaseTools.UpdateData(data, "ava_hospital_heal_job_id", ref avaHospitalHealJob);
			ret |= DatabaseTools.UpdateData(data, "ava_hospital_dead_total", ref avaHospitalDeadTotal);
			if (data["artifacts"] is Hashtable)
			{
				// The row's own Hashtable is kept by reference, and GetSpecificArtifact and
				// HasAvailableArtifact read it directly.
				artifacts = (Hashtable)data["artifacts"];
				ret = true;
			}
			if (data["avalon_artifacts"] is Hashtable)
			{
				ArtifactsDic.Clear();
				foreach (DictionaryEntry entry in (Hashtable)data["avalon_artifacts"])
				{
					long pos = 0;
					long itemId = 0;
					// Pairs whose slot or item id does not parse are left out of the rebuilt
					// dictionary.
					if (DatabaseTools.UpdateData(entry.Key, ref pos) && DatabaseTools.UpdateData(entry.Value, ref itemId))
						ArtifactsDic[pos] = itemId;
				}
				ret = true;
			}
			if (data["building_statues"] is Hashtable)
			{
				BuildingStatueDic.Clear();
				foreach (DictionaryEntry entry in (Hashtable)data["building_statues"])
				{
					long buildingId = 0;
					long itemId = 0;
					// Entries with item id 0 or below are dropped. For example, {"12": 0, "15":
					// 3001} leaves only 15 -> 3001.
					if (DatabaseTools.UpdateData(entry.Key, ref buildingId) && DatabaseTools.UpdateData(entry.Value, ref itemId) && itemId > 0)
						BuildingStatueDic[buildingId] = itemId;
				}
				ret = true;
			}
			return ret;
		}
	}
}
