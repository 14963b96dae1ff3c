/*
 * Per-second timer that, every configured interval, decides whether to show an idle-building hint.
 * If so, it puts a hint button on the first idle building in the citadel's building list. Init
 * reads the limits from game config and subscribes to the oscillator, and Dispose unsubscribes.
 * NeedCheckState keeps a daily show count in PlayerPrefsEx that resets on a new day, and
 * BuildingHintPopup increments that count. hashint blocks new hints until the shown hint button is
 * pressed.
 */
using UnityEngine;
using I2.Loc;

public class BuildingHintManager : MonoBehaviour {
	private int refreshtime = 0;
	private int currenttick = 0;
	private int strongholdlevel = 0;
	private int maxcount = 0;

	const string path = "Prefab/UI/Dialogs/Tutorial/";
	static BuildingHintManager _instance = null;
	public const string talkmode = "TalkMode";

	const string recordtime = "idleBuildingShowTime";
	public const string recordcount = "idleBuildingShowCount";

	private bool hashint = false;

	public static BuildingHintManager Instance
	{
		get{
			// Lazily creates a GameObject named BuildingHintManager that hosts the instance
			// returned from then on.
			if( _instance == null )
			{
				GameObject go = new GameObject();
				_instance = go.AddComponent<BuildingHintManager>();
				go.name = "BuildingHintManager";
			}
			return _instance;
		} 
	}

	public void Init()
	{
		strongholdlevel = ConfigManager.inst.DB_GameConfig.GetData("building_idle_max_level").ValueInt;
		maxcount = ConfigManager.inst.DB_GameConfig.GetData("building_idle_max_times").ValueInt;
		Oscillator.Instance.secondEvent += OnSecond;
		refreshtime = ConfigManager.inst.DB_GameConfig.GetData("building_idle_interval").ValueInt;
	}

	public void Dispose()
	{
		if(Oscillator.IsAvailable)
		{
			Oscillator.Instance.secondEvent -= OnSecond;
		}
	}

	public bool Hashint
	{
		get{ return hashint; }
		set{ hashint = value; }
	}

	public void CheckIdleBuildings()
	{
		int i;
		BuildingControllerNew buildingCtrl = null;
		for (i = 0; i < CitadelSystem.inst.GobBuildings.Count; i++)
		{
			GameObject buildingObj = CitadelSystem.inst.GobBuildings[i];
			if (null == buildingObj)
				continue;

			buildingCtrl = buildingObj.GetComponent<BuildingControllerNew>();
			if (null != buildingCtrl && buildingCtrl.IsIdleState())
			{
				// The stronghold is skipped while GrowUpPayload wants its own icon shown there.
				if(buildingCtrl.mBuildingItem.mType == "stronghold" && GrowUpPayload.Instance.NeedShowIcon()){
					continue;
				}

				BuildingIdleInfo bii = ConfigManager.inst.DB_BuildingIdle.GetBuildingIdleInfoByBuildingType(buildingCtrl.mBuildingItem.mType);
				// The callback clears hashint so scans can resume, then opens the popup for this
				// building type.
				CityCircleBtnPara ccbp = new CityCircleBtnPara(AtlasType.Gui_2, "btn_idle", "id_train", new EventDelegate(() => 
				{
					hashint = false;
					UI.UIManager.inst.OpenPopup ("BuildingHintPopup", new BuildingHintPopup.Parameter (){buildingType = bii.buildingtype});
					buildingCtrl.RefreshStats ();
				}));

				CollectionUIManager.Instance.OpenCollectionUI(buildingCtrl.transform, ccbp, CollectionUI.CollectionType.IdleHint);

				hashint = true;
				break;
			}
		}

		// Moves the hinted building to the end of the list, so later scans reach the others before
		// it. For example, [A,B,C] with B hinted becomes [A,C,B].
		if(hashint){
			CitadelSystem.inst.GobBuildings.RemoveAt(i);
			CitadelSystem.inst.GobBuildings.Add(buildingCtrl.gameObject);
		}
	}

	void OnSecond(int time)
	{
		currenttick ++;
		// With an interval of 30, the scan runs on every 30th tick. An interval below 1 never
		// equals the count, so no scan runs.
		if(currenttick == refreshtime){
			if(NeedCheckState()){
				CheckIdleBuildings();
			}
			currenttick = 0;
		}
	}

	bool NeedCheckState()
	{
		if (null == CitadelSystem.inst.MStronghold || CitadelSystem.inst.MStronghold.mBuildingItem == null)
		{
			return false;
		}

		// pass the check of stronghold level
		bool ret1 = strongholdlevel > CitadelSystem.inst.MStronghold.mBuildingItem.mLevel;

		//pass the daily check
		bool ret2 = false;
		// On the very first check, the current server time is stored, the count is reset to 0 and
		// the daily check passes.
		if(!PlayerPrefsEx.HasKey(recordtime)){
			PlayerPrefsEx.SetString(recordtime, NetServerTime.inst.UpdateTime.ToString());
			PlayerPrefsEx.SetInt(recordcount, 0);
			ret2 = true;
		}
		else
		{
			double time = 0;
			// The stored time string is parsed back into a double. If that time is not today, the
			// stamp and count are reset.
			DB.DatabaseTools.UpdateData(PlayerPrefsEx.GetString(recordtime), ref time);
			
			double lasttime = time;
			bool isToday = NetServerTime.inst.IsToday(lasttime);
			if (isToday)
			{
				int count = PlayerPrefsEx.GetInt(recordcount);
				// With a limit of 3, counts 0 to 2 pass and 3 fails.
				ret2 = count < maxcount;
			}
			else
			{
				PlayerPrefsEx.SetString(recordtime, NetServerTime.inst.UpdateTime.ToString());
				PlayerPrefsEx.SetInt(recordcount, 0);
				ret2 = true;
			}
		}

		// All must hold: the stronghold level is strictly below the configured maximum, the daily
		// count is under its limit, and no hint is currently shown.
		return ret1 && ret2 && !hashint;
	}
}
