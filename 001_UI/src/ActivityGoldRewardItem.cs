/*
 * Builds a scrollable grid of reward icons for one activity step and links each icon to item
 * tooltips. UpdatUI clones the inactive template item under the grid once per reward, shows the
 * item's image with the reward amount, and stores the item id in the icon data. The click, press
 * and release handlers read that id back to show a tip at once, show it after a delay, or stop it.
 */
using UnityEngine;
public class ActivityGoldRewardItem : MonoBehaviour
{
	public GameObject item;
	public UIGrid grid;
	public UIScrollView scrollView;
	public UILabel title;
	public void UpdatUI(ActivityStepRewardInfo info)
	{
		var list = info.Rewards.GetRewards();
		title.text = Utils.XLAT ("event_gold_rewards", "0", info.Step);
		for (int i = 0; i < list.Count; i++) 
		{
			Reward.RewardsValuePair pair = list[i];
			// New icons are added beside any already in the grid, so icons from an earlier call
			// stay unless the grid is cleaned first.
			GameObject go = UnityEngine.Object.Instantiate (item);
			go.SetActive (true);
			go.transform.parent = grid.transform;
			go.transform.localPosition = Vector3.zero;
			go.transform.localRotation = Quaternion.identity;
			go.transform.localScale = Vector3.one;
			Icon icon = go.GetComponent<Icon> ();
			ItemStaticInfo itemInfo = ConfigManager.inst.DB_Items.GetItem(pair.internalID);
			IconData iconData = new IconData (itemInfo.ImagePath, pair.value.ToString ());
			iconData.Data = pair.internalID;
			icon.StopAutoFillName();
			icon.FeedData(iconData);
			icon.OnIconClickDelegate = OnIconClick;
			icon.OnIconPressDelegate = OnIconPress;
			icon.OnIconRelaseDelegate = OnIconRelease;
		}
		scrollView.ResetPosition ();
		grid.Reposition ();
	}
	void OnIconClick (Icon icon)
	{
		IconData iconData = icon.data as IconData;
		if (iconData == null || iconData.Data == null) return;
		long internalID = (long)iconData.Data;
		Utils.ShowItemTip(internalID, icon.mBorder, 0, 0, 0);
	}	
	void OnIconPress (Icon icon)
	{
		IconData iconData = icon.data as IconData;
		if (iconData == null || iconData.Data == null) return;
		long internalID = (long)iconData.Data;
		Utils.DelayShowTip(internalID, icon.mBorder, 0, 0, 0);
	}	
	void OnIconRelease (Icon icon)
	{
		Utils.StopShowItemTip ();
	}	
	void ClearGrid()
	{
		UIUtils.CleanGrid (grid);
	}
}
