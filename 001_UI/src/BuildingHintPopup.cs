/*
 * Popup opened from an idle-building hint that shows an NPC image and a configured text for the
 * building type. OnShow shows the first intro text the first time per building type each day, and
 * a random common line on later showings that day. A click either advances to a second intro or
 * closes the popup and claims rewards. CheckRewards increments the daily count that
 * BuildingHintManager limits, then requests rewards and passes each parsed resource to the rewards
 * animator.
 */
using System.Collections;
using I2.Loc;
using UnityEngine;
using UI;

public class BuildingHintPopup : Popup {
	public UITexture _npcImage = null;
	private string buildingType = null;
	private BuildingIdleInfo bii = null;
	/// <summary>
	/// Field initializer, so MessageHub.inst is read when this component is created, not when the
	/// popup opens.
	/// </summary>
	private HubPort mPortIdleBuildingRewards = MessageHub.inst.GetPortByAction("City:idleBuildingRewards");

	private int step = 0;		// 0: nothing, 1: showing first, 2: showing second.

	const string hasIdle = "hasshowidle";
	private bool isRandomStr = false;

	public class Parameter : Popup.PopupParameter{
		public string buildingType;
	}

	public UILabel LB_description;

	private void CheckRewards()
	{
		UIManager.inst.ClosePopup(ID);
		
		// The count is increased before the request is sent, so the hint counts toward the daily
		// limit whatever the reply.
		int count = PlayerPrefsEx.GetInt(BuildingHintManager.recordcount);
		count++;
		PlayerPrefsEx.SetInt(BuildingHintManager.recordcount, count);

		mPortIdleBuildingRewards.SendRequest(null, (bool ret, object obj) => {
			// A null reply skips everything, including clearing the animator.
			if(null == obj)
			{
				return;
			}
			
			RewardsCollectionAnimator.Instance.Clear();
			Hashtable data = obj as Hashtable;
			
			// Each key other than "ret" whose value parses as an int becomes one reward, and
			// unlisted keys map to Food. For example, {"ret":1,"wood":"200"} yields one Wood item
			// with count 200.
			foreach (DictionaryEntry e in data)
			{
				if(e.Key.ToString() == "ret")
				{
					continue;
				}
				
				ResRewardsInfo.Data item = new ResRewardsInfo.Data();
				int count;
				if(!int.TryParse(e.Value.ToString(), out count))
				{
					continue;
				}
				item.count = count;
				
				switch(e.Key.ToString())
				{
				case "food":
					item.rt = ResRewardsInfo.ResType.Food;
					break;
				case "wood":
					item.rt = ResRewardsInfo.ResType.Wood;
					break;
				case "ore":
					item.rt = ResRewardsInfo.ResType.Ore;
					break;
				case "silver":
					item.rt = ResRewardsInfo.ResType.Silver;
					break;
				case "steel":
					item.rt = ResRewardsInfo.ResType.Steel;
					break;
				case "coin":
					item.rt = ResRewardsInfo.ResType.Coin;
					break;
				default:
					item.rt = ResRewardsInfo.ResType.Food;
					break;
				}
				
				RewardsCollectionAnimator.Instance.Ress.Add(item);
			}
			RewardsCollectionAnimator.Instance.CollectResource(false);
		}, true);
	}

	public void OnClickPanel()
	{
		// The second intro shows only from step 1 with a configured intro; random lines and step 2
		// go straight to rewards.
		if(step == 1 && !isRandomStr)
		{
			if(bii.intro_2 != null)
			{
				LB_description.text = ScriptLocalization.Get(bii.intro_2);
				step = 2;
			}
			else
			{
				CheckRewards();
			}
		}
		else
		{
			CheckRewards();
		}
	}

	public string GetRandomString()
	{
		int count = ConfigManager.inst.DB_BuildingIdleCommon.GetBuildingIdleCommonCount();
		int num = Utils.RndRange(1, count);
		// The numeric id is looked up by its string form.
		BuildingIdleCommonInfo biic = ConfigManager.inst.DB_BuildingIdleCommon.GetBuildingIdleCommonInfo(num.ToString());
		return biic.content;
	}

	public override void OnShow (UIControler.UIParameter orgParam) {
		base.OnShow (orgParam);
		BuilderFactory.Instance.HandyBuild (_npcImage, "Texture/STATIC_TEXTURE/tutorial_npc_show", null);
		buildingType = ((orgParam as BuildingHintPopup.Parameter).buildingType);
		bii = ConfigManager.inst.DB_BuildingIdle.GetBuildingIdleInfoByBuildingType(buildingType);
		string showStr = null;
		// The stored key is per building type, so each type has its own daily first-intro stamp.
		if(!PlayerPrefsEx.HasKey(buildingType+hasIdle)){
			PlayerPrefsEx.SetString(buildingType+hasIdle, NetServerTime.inst.UpdateTime.ToString());
			showStr = ScriptLocalization.Get(bii.intro_1);
			isRandomStr = false;
		}
		else{
			double time = 0;
			DB.DatabaseTools.UpdateData(PlayerPrefsEx.GetString(buildingType+hasIdle), ref time);
			
			double lasttime = time;
			bool isToday = NetServerTime.inst.IsToday(lasttime);
			if (isToday)
			{
				showStr = GetRandomString();
				isRandomStr = true;
			}
			else
			{
				PlayerPrefsEx.SetString(buildingType+hasIdle, NetServerTime.inst.UpdateTime.ToString());
				showStr = ScriptLocalization.Get(bii.intro_1);
				isRandomStr = false;
			}
		}

		if(isRandomStr)
		{
			// The random line is a localization key and is localized here; intro texts were
			// already localized above.
			LB_description.text = ScriptLocalization.Get(showStr);
		}
		else
		{
			LB_description.text = showStr;
		}

		// Step 1 lets the first click show the second intro.
		step = 1;
	}

	public override void OnHide (UIControler.UIParameter orgParam) {
		base.OnHide (orgParam); 
	}
}
