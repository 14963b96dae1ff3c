/*
 * Drives one row of a job timer bar. SetData binds a JobHandle, and OnUpdate then refreshes the
 * row from that job's event kind and its Hashtable payload: progress, clock text, description,
 * icon, bar colour, buttons, dragon icons and a rally effect. The static helpers each switch on
 * the same event kinds. The stationary kinds (encamping, building, the two HODING kinds,
 * reinforcing and fortress work) show the target location and an empty bar instead of a countdown.
 * The button handlers read marchId, marchData or rally_id from the payload to open popups, recall
 * a march or move the map. SetData must run before OnUpdate or any handler, since all of them read
 * m_Job.
 */
using UnityEngine;
using System.Collections;
using DB;
using UI;

public partial class TimerRenderer : MonoBehaviour
{
	/// <summary>
	/// Job shown by this row. It is set only by SetData and read by OnUpdate and every button
	/// handler.
	/// </summary>
	private JobHandle m_Job;

	public UILabel m_Duration;
	public UILabel m_Description;
	public UISlider m_Progress;
	public UISprite m_Icon;
	public UISprite m_DragonIcon;
	public UISprite m_DragonPhantomIcon;

	public UIButton m_Return;
	public UIButton m_Speedup;
	public UIButton m_View;

	/// <summary>
	/// Name of the attached effect, empty when there is none. SetVFX compares against it so an
	/// effect requested on every update is loaded only once.
	/// </summary>
	private string m_VfxName = string.Empty;
	private GameObject m_VFX = null;
	private const string VFX_PATH = "Prefab/VFX/";
	private const string VFX_NAME = "fx_super_mass";
	/// <summary>
	/// Flag mask tested in OnGoto. A march whose state has either bit set is followed as a moving
	/// troop; any other march is shown at its target tile.
	/// </summary>
	private const MarchData.MarchState GOTO_TROOPS_STATE = MarchData.MarchState.STAGEING | MarchData.MarchState.MOVE_RETURN;

	/// <summary>
	/// Writes the description and resets the bar to 0. The OnUpdate call at the current server time
	/// then fills in progress, clock, icon and buttons straight away.
	/// </summary>
	public void SetData(JobHandle job)
	{
		m_Job = job;
		m_Description.text = GetTimerDescription(m_Job);
		m_Progress.value = 0.0f;
		OnUpdate(NetServerTime.inst.ServerTimestamp);
	}

	public JobHandle Job
	{
		get
		{
			return m_Job;
		}
	}

	/// <summary>
	/// Resolves the march record from the payload's marchId and opens the speed-up popup with it.
	/// </summary>
	public void OnSpeedup()
	{
		var data = m_Job.Data as Hashtable;
		MarchSpeedUpPopup.Parameter parameter = new MarchSpeedUpPopup.Parameter();
		long marchId = Utils.TryParseLong(data, "marchId");
		parameter.marchData = DBManager.inst.DB_March.Get(marchId);
		UIManager.inst.OpenPopup("MarchSpeedUpPopup", parameter);
	}

	/// <summary>
	/// Closes the kingdom touch circle first, then asks the march system to recall the march named
	/// by the payload's marchId.
	/// </summary>
	public void OnReturn()
	{
		UIManager.inst.CloseKingdomTouchCircle();
		var data = m_Job.Data as Hashtable;
		long marchId = Utils.TryParseLong(data, "marchId");
		GameEngine.Instance.marchSystem.Recall(marchId);
	}
    
	/// <summary>
	/// OnLoadData is subscribed before the load is requested. When LoadDatas returns false,
	/// OnLoadData is called here at once; otherwise it waits for the manager's callback.
	/// </summary>
	public void OnView()
	{
		PlayerData.inst.allianceWarManager.loadDatasCallback += OnLoadData;
		if (!PlayerData.inst.allianceWarManager.LoadDatas())
		{
			OnLoadData();
		}
	}
    
	/// <summary>
	/// Takes the rally id from marchData.rallyId, falling back to the payload's rally_id entry, and
	/// opens the rally detail dialog only when the id is non-zero. The handler unsubscribes itself
	/// only in that case, so a zero id leaves it attached to loadDatasCallback.
	/// </summary>
	private void OnLoadData()
	{
		long rallyId = 0;

		if (m_Job == null)
			return;

		var data = m_Job.Data as Hashtable;
		MarchData marchData = data["marchData"] as MarchData;
		if (marchData != null)
		{
			rallyId = marchData.rallyId;
		}
		else if (data.ContainsKey("rally_id")) 
		{
			// The value is unboxed directly to long, so the payload must hold a boxed long under
			// rally_id.
			rallyId = (long)(data["rally_id"]);
		}

		if(rallyId != 0)
		{            
			UIManager.inst.OpenDlg("Alliance/AllianceRallyDetialDlg",
				new AllianceRallyDetailPopUp.Parameter()
				{
					data_id = rallyId
				}, true, true, true);
			PlayerData.inst.allianceWarManager.loadDatasCallback -= OnLoadData;
		}              
	}

	/// <summary>
	/// Moves the map view to this march and does nothing when the payload carries no MarchData.
	/// </summary>
	public void OnGoto()
	{
		var data = m_Job.Data as Hashtable;
		var marchData = data["marchData"] as DB.MarchData;
		if (marchData != null)
		{
			// Example: a march in MOVE_RETURN state has a bit of the mask set, so the view follows
			// the troop by marchId instead of jumping to its target tile.
			if ((marchData.state & TimerRenderer.GOTO_TROOPS_STATE) > 0)
			{
				LPTroop lptroop = new LPTroop();
				lptroop.marchId = marchData.marchId;
				LinkerHub.Instance.LHGotoTroop(lptroop);
			}
			else
			{
				LPTile lptile = new LPTile();
				lptile.k = marchData.targetLocation.K;
				lptile.x = marchData.targetLocation.X;
				lptile.y = marchData.targetLocation.Y;
				LinkerHub.Instance.LHGotoTile(lptile);
			}
		}
	}

	/// <summary>
	/// A finished job is frozen with a full bar, a zero clock and disabled buttons. Encamping and
	/// the two HODING kinds are exempt and keep refreshing even when IsFinished is true. Otherwise
	/// each part is refreshed in its own profiled step.
	/// </summary>
	public void OnUpdate(int serverTimeStamp)
	{
		if (m_Job.IsFinished() && (m_Job.GetJobEvent() != JobEvent.JOB_PVP_ENCAMPING && m_Job.GetJobEvent() != JobEvent.JOB_PVP_HODING_WONDER && m_Job.GetJobEvent() != JobEvent.JOB_PVP_HODING_AC_BUILDING))
		{
			m_Progress.value = 1.0f;
			m_Duration.text = Utils.FormatTime(0, false, false, true);
			DisableButtons();
		}
		else
		{
			Profiler.BeginSample("[TimerRenderer]OnUpdate: 001");
			m_Progress.value = GetTimerProgress(m_Job);
			Profiler.EndSample();

			Profiler.BeginSample("[TimerRenderer]OnUpdate: 002");
			m_Duration.text = GetTimerClock(m_Job);
			Profiler.EndSample();


			Profiler.BeginSample("[TimerRenderer]OnUpdate: 003");
			string desc = GetTimerDescription(m_Job);
			// An empty description keeps the previous text, for example for event kinds
			// GetTimerDescription does not handle.
			m_Description.text = string.IsNullOrEmpty(desc) ? m_Description.text : desc;
			Profiler.EndSample();

			Profiler.BeginSample("[TimerRenderer]OnUpdate: 004");
			string sprua = GetTimerSpriteName(m_Job);
			// An empty sprite name keeps the current icon.
			m_Icon.spriteName = string.IsNullOrEmpty(sprua) ? m_Icon.spriteName : sprua;
			// The super rally effect is shown when the job's rally is a super rally or the
			// payload's march is a super defend march; otherwise any attached effect is removed.
			RallyData data = DBManager.inst.DB_Rally.Get(m_Job.RallyID);
			Hashtable hashTable = m_Job.Data as Hashtable;
			bool isSuperDefendMarch = false;
			if (hashTable != null && hashTable.ContainsKey("marchId"))
			{
				long marchId;
				// A marchId that fails to parse leaves 0, which is then passed on as the march id.
				long.TryParse(hashTable["marchId"].ToString(), out marchId);
				isSuperDefendMarch = SuperDefendPayload.Instance.IsSuperDefendMarch(marchId);
			}
			if ((data != null && data.IsSuperRally()) || isSuperDefendMarch)
			{
				SetVFX(TimerRenderer.VFX_NAME);
			}
			else
			{
				DeleteVFX();
			}
			Profiler.EndSample();

			Profiler.BeginSample("[TimerRenderer]OnUpdate: 005");
			Color color;
			// Only the four coloured kinds recolour the bar; every other kind keeps the colour it
			// already has.
			m_Progress.foregroundWidget.color = GetTimerColor(m_Job, out color) ? color : m_Progress.foregroundWidget.color;
			Profiler.EndSample();

			Profiler.BeginSample("[TimerRenderer]OnUpdate: 006");
			UpdateButtons();
			Profiler.EndSample();

			Profiler.BeginSample("[TimerRenderer]OnUpdate: 007");
			UpdateDragonIcon();
			Profiler.EndSample();
		}
	}

	/// <summary>
	/// For each listed event kind, shows one of the return, speed-up and view buttons, enables it
	/// and hides the other two. Unlisted kinds, and marching or returning jobs without MarchData,
	/// leave the buttons as they were.
	/// </summary>
	private void UpdateButtons()
	{
		switch (m_Job.GetJobEvent())
		{
		case JobEvent.JOB_PVP_MARCHING:
		case JobEvent.JOB_PVP_RETURNING:
			var data = m_Job.Data as Hashtable;
			MarchData marchData = data["marchData"] as MarchData;
			if (marchData != null)
			{
				switch (marchData.type)
				{
				// Rally attack marches, including the gve and rab types, offer View; every other
				// march type offers Speed-up.
				case MarchData.MarchType.rally_attack:
				case MarchData.MarchType.gve_rally_attack:
                case MarchData.MarchType.rab_rally_attack:
                {
					m_Return.gameObject.SetActive(false);
					m_Speedup.gameObject.SetActive(false);
					m_View.gameObject.SetActive(true);
                    m_View.isEnabled = true;
                }
					break;
				default:
                {
					m_Return.gameObject.SetActive(false);
					m_Speedup.gameObject.SetActive(true);
					m_View.gameObject.SetActive(false);
                    m_Speedup.isEnabled = true;
                }
					break;
				}
			}
			break;
		case JobEvent.JOB_PVP_GATHERING:
		case JobEvent.JOB_PVP_ENCAMPING:
		case JobEvent.JOB_PVP_HODING_WONDER:
		case JobEvent.JOB_PVP_DEFENDING_FORTRESS:
		case JobEvent.JOB_PVP_DEMOLISHING_FORTRESS:
		case JobEvent.JOB_PVP_BUILDING:
		case JobEvent.JOB_PVP_DIGGING:
		case JobEvent.JOB_PVP_HODING_AC_BUILDING:
        {
			m_Return.gameObject.SetActive(true);
			m_Speedup.gameObject.SetActive(false);
			m_View.gameObject.SetActive(false);
            m_Return.isEnabled = true;
        }
			break;
		case JobEvent.JOB_PVP_WAIT_RALLY:
        {
			m_Return.gameObject.SetActive(false);
			m_Speedup.gameObject.SetActive(false);
			m_View.gameObject.SetActive(true);
            m_View.isEnabled = true;
        }
			break;
		case JobEvent.JOB_PVP_REINFORCING:
        {
			m_Return.gameObject.SetActive(true);
			m_Speedup.gameObject.SetActive(false);
			m_View.gameObject.SetActive(false);
            m_Return.isEnabled = true;
        }
			break;
		// Disables without hiding, so whichever button was last shown stays visible but inactive.
		case JobEvent.JOB_PVP_STAY:
			DisableButtons();
			break;
		}
	}

	/// <summary>
	/// Turns off interaction on all three buttons and leaves their active state untouched.
	/// </summary>
	private void DisableButtons()
	{
		m_Return.isEnabled = false;
		m_Speedup.isEnabled = false;
		m_View.isEnabled = false;
	}

	/// <summary>
	/// Returns passed time over duration for timed jobs, 0 for the stationary kinds, and 1 once
	/// LeftTime is negative. Example: duration 300 and 120 left give 180 passed and progress 0.6.
	/// </summary>
	public static float GetTimerProgress(JobHandle job)
	{
		long duration = job.Duration();
		long leftTime = job.LeftTime();
		long passedTime = duration - leftTime;

		if (job.GetJobEvent() == JobEvent.JOB_PVP_ENCAMPING || 
			job.GetJobEvent() == JobEvent.JOB_PVP_BUILDING || 
			job.GetJobEvent() == JobEvent.JOB_PVP_HODING_WONDER || 
			job.GetJobEvent() ==  JobEvent.JOB_PVP_HODING_AC_BUILDING || 
			job.GetJobEvent() == JobEvent.JOB_PVP_REINFORCING ||
			job.GetJobEvent() == JobEvent.JOB_PVP_DEFENDING_FORTRESS ||
			job.GetJobEvent() == JobEvent.JOB_PVP_DEMOLISHING_FORTRESS)
			return 0.0f;
		else
			return leftTime >= 0 ? (float)passedTime / duration : 1.0f;
	}

	/// <summary>
	/// Builds the label from the event kind using localized keys through Utils.XLAT, appending the
	/// mega-defense suffix for super defend marches. It returns empty for a false job, for unlisted
	/// kinds and for a HODING_AC_BUILDING job without MarchData.
	/// </summary>
	private static string GetTimerDescription(JobHandle job)
	{

		// Uses JobHandle's conversion to bool; a false result falls through to the empty string at
		// the end.
		if (job)
		{
			switch (job.GetJobEvent())
			{
			case JobEvent.JOB_PVP_MARCHING:
				var data = job.Data as Hashtable;
				MarchData marchData = data["marchData"] as MarchData;
				// Marching shows "To " followed by the target's short coordinates.
				return "To " + marchData.targetLocation.ToShortString();
			case JobEvent.JOB_PVP_RETURNING:
				return Utils.XLAT("time_bar_uppercase_returning");
			case JobEvent.JOB_PVP_GATHERING:
				return Utils.XLAT("time_bar_uppercase_gathering");
			case JobEvent.JOB_PVP_ENCAMPING:
				return Utils.XLAT("time_bar_uppercase_encamping");
			case JobEvent.JOB_PVP_DIGGING:
				return Utils.XLAT("time_bar_uppercase_digging");
			case JobEvent.JOB_PVP_BUILDING:
				return Utils.XLAT("time_bar_uppercase_building");
			case JobEvent.JOB_PVP_HODING_AC_BUILDING:
				var hoddingData = job.Data as Hashtable;
				MarchData hoddingReturnData = hoddingData["marchData"] as MarchData;
				if (hoddingReturnData != null)
				{
					TileData tileData = PVPMapData.MapData.GetTileAt(new Coordinate(hoddingReturnData.worldId, hoddingReturnData.endLocation.X, hoddingReturnData.endLocation.Y));
					bool isSuperDefend = hoddingReturnData.IsSuperDefend();
					// A target alliance other than the player's AC alliance gives the looting
					// text. Otherwise it is the defending text, unless the tile's building belongs
					// to another alliance, which gives the plundering text.
					if (hoddingReturnData.targetAllianceId != PlayerData.inst.userData.AcAllianceId)
					{
						if (isSuperDefend)
						{
							return Utils.XLAT("timer_bar_looping_mineral") + Utils.XLAT("march_mega_defense_in_progress_name");
						}
						else
						{
							return Utils.XLAT("timer_bar_looping_mineral");
						}
					}
					else
					{
						if(isSuperDefend)
							return Utils.XLAT("timer_bar_defending_mineral") + Utils.XLAT("march_mega_defense_in_progress_name");
						else if (tileData != null)
						{
							if (tileData.BuildingAllianceID != PlayerData.inst.allianceId)
								return Utils.XLAT("alliance_war_this_plundering_name");
							else
								return Utils.XLAT("timer_bar_defending_mineral");

						}
						else
							return Utils.XLAT("timer_bar_defending_mineral");
					}
				}
				return string.Empty;
			case JobEvent.JOB_PVP_HODING_WONDER:
				var wonderData = job.Data as Hashtable;
				if (wonderData != null)
				{
					bool isSuperDefendMarch = false;
					if (wonderData.ContainsKey("marchId"))
					{
						long marchId;
						long.TryParse(wonderData["marchId"].ToString(), out marchId);
						isSuperDefendMarch = SuperDefendPayload.Instance.IsSuperDefendMarch(marchId);
						if(isSuperDefendMarch)
							return Utils.XLAT("time_bar_uppercase_capturing") + Utils.XLAT("march_mega_defense_in_progress_name");
					}
				}
				return Utils.XLAT("time_bar_uppercase_capturing");
				
			case JobEvent.JOB_PVP_WAIT_RALLY:
				var data1 = job.Data as Hashtable;
				// The mega rally text replaces the plain rally text only when rally_id parses to a
				// positive id whose rally has the super subtype.
				if (data1 != null && data1.ContainsKey("rally_id") && data1["rally_id"] != null)
				{
					string rallyIdString = data1["rally_id"].ToString();
					long rallyId = 0;
					long.TryParse(rallyIdString, out rallyId);
					if (rallyId > 0)
					{
						RallyData tempRallyData = DBManager.inst.DB_Rally.Get(rallyId);
						if (tempRallyData != null && tempRallyData.subtype == RallyData.RallySubType.TYPE_RALLY_SUPER)
						{
							return Utils.XLAT("march_mega_rally_in_progress_name");
						}
					}
				}
				return Utils.XLAT("time_bar_uppercase_rally");
			case JobEvent.JOB_PVP_REINFORCING:
				return Utils.XLAT("time_bar_uppercase_reinforcing");
			case JobEvent.JOB_PVP_DEFENDING_FORTRESS:
				var data2 = job.Data as Hashtable;
				if (data2 != null && data2.ContainsKey("fortress"))
				{
					// Only the states "defending", "building" and "repairing" get their own text.
					// Any other state, or missing temple data, falls through to the plain
					// garrisoned text.
					AllianceFortressData currentFortressData = data2["fortress"] as AllianceFortressData;
					bool isSuperDefendMarch = false;
					if (data2.ContainsKey("marchId"))
					{
						long marchId;
						long.TryParse( data2["marchId"].ToString(), out marchId);
						isSuperDefendMarch = SuperDefendPayload.Instance.IsSuperDefendMarch(marchId);
					}
					string fortressXLAT = string.Empty;
					string superDefendXLAT = "march_mega_defense_in_progress_name";
					//fortress data
					if (currentFortressData != null)
					{
						switch (currentFortressData.State)
						{
							case "defending":							
								fortressXLAT = Utils.XLAT("time_bar_uppercase_garrisoned");
								return  isSuperDefendMarch ?  fortressXLAT + string.Format("{0}", Utils.XLAT(superDefendXLAT)) : fortressXLAT;
							case "building":								
								fortressXLAT = Utils.XLAT("time_bar_uppercase_building");
								return isSuperDefendMarch ? fortressXLAT + string.Format("{0}", Utils.XLAT(superDefendXLAT)) : fortressXLAT;
							case "repairing":								
								fortressXLAT = Utils.XLAT("time_bar_uppercase_repairing");
								return isSuperDefendMarch ? fortressXLAT + string.Format("{0}", Utils.XLAT(superDefendXLAT)) : fortressXLAT;
						}
					}
					else //temple data
					{
						// With no fortress data in the payload, the state comes from the player's
						// alliance temple instead.
						var templeData = DBManager.inst.DB_AllianceTemple.GetMyAllianceTempleData();
						if (templeData != null)
						{
							fortressXLAT = string.Empty;
							switch (templeData.State)
							{
								case "defending":							
									fortressXLAT = Utils.XLAT("time_bar_uppercase_garrisoned");
									return  isSuperDefendMarch ?  fortressXLAT + string.Format("{0}", Utils.XLAT(superDefendXLAT)) : fortressXLAT;
								case "building":								
									fortressXLAT = Utils.XLAT("time_bar_uppercase_building");
									return isSuperDefendMarch ? fortressXLAT + string.Format("{0}", Utils.XLAT(superDefendXLAT)) : fortressXLAT;
								case "repairing":								
									fortressXLAT = Utils.XLAT("time_bar_uppercase_repairing");
									return isSuperDefendMarch ? fortressXLAT + string.Format("{0}", Utils.XLAT(superDefendXLAT)) : fortressXLAT;
							}
						}
					}
				}
				return Utils.XLAT("time_bar_uppercase_garrisoned");
			case JobEvent.JOB_PVP_DEMOLISHING_FORTRESS:
				var data3 = job.Data as Hashtable;
				if (data3 != null)
				{
					bool isSuperDefendMarch = false;
					if (data3.ContainsKey("marchId"))
					{
						long marchId;
						long.TryParse(data3["marchId"].ToString(), out marchId);
						isSuperDefendMarch = SuperDefendPayload.Instance.IsSuperDefendMarch(marchId);
						if(isSuperDefendMarch)
							return Utils.XLAT("time_bar_uppercase_demolishing") + Utils.XLAT("march_mega_defense_in_progress_name");
					}
				}
				return Utils.XLAT("time_bar_uppercase_demolishing");
			}
		}
		return string.Empty;
	}

	/// <summary>
	/// The bar colour of the job's kind: marching blue, returning green, gathering yellow, waiting
	/// for a rally orange; false for the other kinds, which keep the bar's colour.
	/// </summary>
	private static bool GetTimerColor(JobHandle job, out Color color)
	{
		switch (job.GetJobEvent())
		{
		case JobEvent.JOB_PVP_MARCHING:
			color = ColorConstant.Blue;
			return true;
		case JobEvent.JOB_PVP_RETURNING:
			color = ColorConstant.Green;
			return true;
		case JobEvent.JOB_PVP_GATHERING:
			color = ColorConstant.Yellow;
			return true;
		case JobEvent.JOB_PVP_WAIT_RALLY:
			color = ColorConstant.Orange;
			return true;
		}
		color = Color.white;
		return false;
	}

	/// <summary>
	/// Picks the HUD icon by event kind, with trade and reinforce marches getting their own icons.
	/// Unlisted kinds return empty so OnUpdate keeps the current icon.
	/// </summary>
	private static string GetTimerSpriteName(JobHandle job)
	{
		switch (job.GetJobEvent())
		{
		case JobEvent.JOB_PVP_MARCHING:
			{
				var data = job.Data as Hashtable;
				MarchData marchData = data["marchData"] as MarchData;

				switch(marchData.type)
				{
				case MarchData.MarchType.trade:
					return "icon_hud_trading";
				case MarchData.MarchType.reinforce:
					return "icon_hud_reinforcing";
				default:
					return "icon_hud_marching";
				}
			}
		case JobEvent.JOB_PVP_RETURNING:
			return "icon_hud_returning";
		case JobEvent.JOB_PVP_GATHERING:
			return "icon_hud_gathering";
		case JobEvent.JOB_PVP_ENCAMPING:
		case JobEvent.JOB_PVP_DIGGING:
			return "icon_hud_encamping";
		case JobEvent.JOB_PVP_HODING_WONDER:
			return "icon_hud_mini_wonder";
		case JobEvent.JOB_PVP_HODING_AC_BUILDING:
			var hoddingData = job.Data as Hashtable;
			MarchData hoddingReturnData = hoddingData["marchData"] as MarchData;
			if (hoddingReturnData != null)
			{
				TileData tileData = PVPMapData.MapData.GetTileAt(new Coordinate(hoddingReturnData.worldId, hoddingReturnData.endLocation.X, hoddingReturnData.endLocation.Y));
				// Same split as the description: looting another alliance's mineral or plundering
				// a foreign building uses the grab icon; guarding your own uses the guard icon.
				if (hoddingReturnData.targetAllianceId != PlayerData.inst.userData.AcAllianceId)
				{
					return "icon_alliancewar_grabore";
				}
				else
				{
					if (tileData != null)
					{
						if (tileData.BuildingAllianceID != PlayerData.inst.allianceId)
							return "icon_alliancewar_grabore";
						else
							return "icon_alliancewar_guardores";

					}
					else
						return "icon_alliancewar_guardores";
				}
			}
			// Without MarchData the job falls back to the marching icon.
			return "icon_hud_marching";
			

		case JobEvent.JOB_PVP_WAIT_RALLY:
			DB.RallyData data1 = DBManager.inst.DB_Rally.Get(job.RallyID);
			if (data1 != null && data1.IsSuperRally())
			{
				return "icon_hud_super_rallying";
			}
			else
			{
				return "icon_hud_rallying";
			}
		case JobEvent.JOB_PVP_REINFORCING:
		case JobEvent.JOB_PVP_DEFENDING_FORTRESS:
		case JobEvent.JOB_PVP_DEMOLISHING_FORTRESS:
		case JobEvent.JOB_PVP_BUILDING:
			return "icon_hud_reinforcing";
		}
		
		return string.Empty;
	}

	/// <summary>
	/// The stationary kinds show the target location in place of a countdown and need MarchData in
	/// the payload. All other kinds show LeftTime formatted by Utils.FormatTime.
	/// </summary>
	public static string GetTimerClock(JobHandle job)
	{
		if (job.GetJobEvent() == JobEvent.JOB_PVP_ENCAMPING || 
		    job.GetJobEvent() == JobEvent.JOB_PVP_BUILDING || 
		    job.GetJobEvent() == JobEvent.JOB_PVP_HODING_WONDER || 
			job.GetJobEvent() ==  JobEvent.JOB_PVP_HODING_AC_BUILDING ||
			job.GetJobEvent() == JobEvent.JOB_PVP_REINFORCING ||
			job.GetJobEvent() == JobEvent.JOB_PVP_DEFENDING_FORTRESS ||
			job.GetJobEvent() == JobEvent.JOB_PVP_DEMOLISHING_FORTRESS)
		{
			var data = job.Data as Hashtable;
			MarchData marchData = data["marchData"] as MarchData;
			return marchData.targetLocation.ToShortString();
		}
		else
		{
			return Utils.FormatTime(job.LeftTime(), false, false, true);
		}
	}

	/// <summary>
	/// Returns null when the payload is not a Hashtable or has no MarchData under marchData, so
	/// callers can pass any job.
	/// </summary>
	public static MarchData GetMarchDataByJob(JobHandle job)
	{
		var data = job.Data as Hashtable;
		if (data == null)
		{
			return null;
		}
		return data["marchData"] as MarchData;
	}

	/// <summary>
	/// A march with a dragon shows exactly one of the two dragon icons, chosen by isPhantom; a null
	/// march or one without a dragon shows neither.
	/// </summary>
	public static bool IsDragonIn(MarchData marchData) { return marchData != null && marchData.withDragon && !marchData.dragon.isPhantom; }
	public static bool IsDragonPhantomIn(MarchData marchData) { return marchData != null && marchData.withDragon && marchData.dragon.isPhantom; }

	private void UpdateDragonIcon()
	{
		MarchData marchData = GetMarchDataByJob(m_Job);
		m_DragonIcon.gameObject.SetActive(IsDragonIn(marchData));
		m_DragonPhantomIcon.gameObject.SetActive(IsDragonPhantomIn(marchData));
	}

	/// <summary>
	/// Acts only when the name changes. It destroys the old effect, loads the prefab at VFX_PATH
	/// plus the name, instantiates it and parents it to the icon at local origin and unit scale.
	/// The name is recorded before loading, so a failed load is not retried for the same name.
	/// </summary>
	private void SetVFX(string vfxName)
	{
		if (m_VfxName != vfxName)
		{
			DeleteVFX();
			m_VfxName = vfxName;
			m_VFX = AssetManager.Instance.HandyLoad(TimerRenderer.VFX_PATH + vfxName, typeof(GameObject)) as GameObject;
			if (m_VFX)
			{
				// m_VFX first holds the loaded prefab and is then replaced by its instance, so
				// DeleteVFX destroys only the instance.
				m_VFX = Object.Instantiate(m_VFX);
				m_VFX.transform.parent = m_Icon.transform;

				m_VFX.transform.localPosition = Vector3.zero;
				m_VFX.transform.localScale = Vector3.one;
			}
		}
	}

	/// <summary>
	/// Clears the name as well, so the next SetVFX call always loads again.
	/// </summary>
	private void DeleteVFX()
	{
		m_VfxName = string.Empty;
		if (m_VFX != null)
		{
			Destroy(m_VFX);
			m_VFX = null;
		}
	}
}
