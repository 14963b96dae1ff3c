using System;
using System.Collections;
using System.Collections.Generic;
using DB;
using UI;

namespace March
{
	/// <summary>
	/// The marches on the map, one March for each row of the march table (DBManager.DB_March),
	/// keyed by march id.
	/// </summary>
	public class MarchSystem
	{
		private readonly Dictionary<long, March> _marches = new Dictionary<long, March>();

		public Dictionary<long, March> marches
		{
			get
			{
				Dictionary<long, MarchData> rows = DBManager.inst.DB_March.datas;
				List<long> gone = new List<long>();
				foreach (long marchId in _marches.Keys)
				{
					if (!rows.ContainsKey(marchId))
					{
						gone.Add(marchId);
					}
				}
				for (int i = 0; i < gone.Count; i++)
				{
					_marches.Remove(gone[i]);
				}
				foreach (KeyValuePair<long, MarchData> row in rows)
				{
					if (!_marches.ContainsKey(row.Key))
					{
						_marches.Add(row.Key, new March(row.Value));
					}
				}
				return _marches;
			}
		}

		/// <summary>
		/// Sends a march to a tile ("PVP:startMarch"): the march type's name, the target, the troops (troop id -> count)
		/// and whether the dragon goes along. A reply with "confirm" asks the caller to send it again with "forced".
		/// </summary>
		public void StartMarch(MarchAllocDlg.MarchType marchType, Coordinate target, Hashtable troops, bool withDragon, bool isAcMarch, Action<bool, object> callback)
		{
			Hashtable postData = MarchPostData(target, troops, withDragon);
			postData["march_type"] = marchType.ToString();
			postData["is_ac"] = isAcMarch ? 1 : 0;
			MessageHub.inst.GetPortByAction("PVP:startMarch").SendRequest(postData, callback, true);
		}

		public void StartReinforce(Coordinate target, Hashtable troops, bool withDragon, Action<bool, object> callback)
		{
			StartMarch(MarchAllocDlg.MarchType.reinforce, target, troops, withDragon, false, callback);
		}

		public void StartJoinFortress(Coordinate target, Hashtable troops, bool withDragon, bool isAcMarch, Action<bool, object> callback)
		{
			StartMarch(MarchAllocDlg.MarchType.fortressReinforce, target, troops, withDragon, isAcMarch, callback);
		}

		public void StartJoinWonder(Coordinate target, Hashtable troops, bool withDragon, Action<bool, object> callback)
		{
			StartMarch(MarchAllocDlg.MarchType.wonderReinforce, target, troops, withDragon, false, callback);
		}

		public void StartJoinTemple(Coordinate target, Hashtable troops, bool withDragon, bool isAcMarch, Action<bool, object> callback)
		{
			StartMarch(MarchAllocDlg.MarchType.templeReinforce, target, troops, withDragon, isAcMarch, callback);
		}

		/// <summary>Starts a rally on the target ("Rally:startRally"), gathering for rallyTime seconds; superRally 1 is the gold-paid one.</summary>
		public void StartRally(Coordinate target, Hashtable troops, int rallyTime, bool withDragon, int superRally, bool isAcMarch, Action<bool, object> callback)
		{
			Hashtable postData = MarchPostData(target, troops, withDragon);
			postData["rally_time"] = rallyTime;
			postData["super_rally"] = superRally;
			postData["is_ac"] = isAcMarch ? 1 : 0;
			MessageHub.inst.GetPortByAction("Rally:startRally").SendRequest(postData, callback, true);
		}

		/// <summary>Starts a rally on the boss of the given index ("Rally:startGveRally").</summary>
		public void StartGvERally(Coordinate target, long bossIndex, Hashtable troops, int rallyTime, bool withDragon, Action<bool, object> callback)
		{
			Hashtable postData = MarchPostData(target, troops, withDragon);
			postData["boss_index"] = bossIndex;
			postData["rally_time"] = rallyTime;
			MessageHub.inst.GetPortByAction("Rally:startGveRally").SendRequest(postData, callback, true);
		}

		public void StartRabRally(Coordinate target, Hashtable troops, int rallyTime, bool withDragon, Action<bool, object> callback)
		{
			Hashtable postData = MarchPostData(target, troops, withDragon);
			postData["rally_time"] = rallyTime;
			MessageHub.inst.GetPortByAction("Rally:startRabRally").SendRequest(postData, callback, true);
		}

		public void JoinRally(long rallyId, Hashtable troops, bool withDragon, Action<bool, object> callback)
		{
			Hashtable postData = new Hashtable();
			postData["rally_id"] = rallyId;
			postData["troops"] = troops;
			postData["with_dragon"] = withDragon ? 1 : 0;
			MessageHub.inst.GetPortByAction("Rally:joinRally").SendRequest(postData, callback, true);
		}

		/// <summary>Calls the march back home ("PVP:recallMarch").</summary>
		public void Recall(long marchId)
		{
			Hashtable postData = new Hashtable();
			postData["march_id"] = marchId;
			MessageHub.inst.GetPortByAction("PVP:recallMarch").SendRequest(postData, null, true);
		}

		/// <summary>Every march slot of the city is in use.</summary>
		public void ShowMaxMarchSlotMessage()
		{
			UIManager.inst.toast.Show(Utils.XLAT("toast_march_slot_full"));
		}

		private static Hashtable MarchPostData(Coordinate target, Hashtable troops, bool withDragon)
		{
			Hashtable postData = new Hashtable();
			postData["k"] = target.K;
			postData["x"] = target.X;
			postData["y"] = target.Y;
			postData["troops"] = troops;
			postData["with_dragon"] = withDragon ? 1 : 0;
			return postData;
		}
	}
}
