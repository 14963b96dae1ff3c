/*
 * Fills a festival visit dialog for a gold-box visit. It first puts the dialog into its default
 * icon-and-old-reward layout. Only when the visit's special item drop group is tagged "gold_box"
 * does it compute today's remaining visits and the energy cost, enable the visit button, and
 * switch to a scrollable reward list. The first list entry shows the drop group's item, and the
 * rest show the visit's optional display images. The class holds no state, and each call works
 * only on the dialog and info passed in.
 */
using System.Collections.Generic;
using UnityEngine;
using DB;

public class FestivalVisitGoldBoxView {

	public FestivalVisitGoldBoxView() { }

	public void SetVisitGoldBoxView (FestivalVisitDlg visitDlg, FestivalVisitInfo visitInfo) {
		// This default layout is what remains if the drop group is missing or is not gold_box.
		NGUITools.SetActive (visitDlg.itemIcon.gameObject, true);
		NGUITools.SetActive (visitDlg.spiritObj, false);
		NGUITools.SetActive (visitDlg.oldRewardObj, true);
		NGUITools.SetActive (visitDlg.scrollView.gameObject, false);

		SpecialItemDropGroupInfo itemDropInfo = ConfigManager.inst.DB_SpecialItemDropGroup.GetData (visitInfo.specialItemGroupInternalId);
		if (itemDropInfo != null && "gold_box" == itemDropInfo.activityId) {
			long dailyTimes = 0;
			StatsData stat = DBManager.inst.DB_Stats.Get(string.Format("visit_npc_daily_times@id={0}", visitInfo.internalId));
			if(stat != null)
			{
				// A stat last touched on an earlier server day counts as zero visits, so the
				// allowance resets daily; for example, a limit of 3 with a count of 2 from
				// yesterday gives leftCount 3.
				dailyTimes = NetServerTime.inst.IsToday(stat.mtime) ? stat.count : 0;
			}
			long leftCount = visitInfo.dailyTimes - dailyTimes;

			visitDlg.leftCount.text = leftCount.ToString();
			if (leftCount <= 0) {
				visitDlg.leftCount.color = Color.red;
			}

			visitDlg.itemCost.text = visitInfo.costEnergy.ToString ();
			HeroData heroData = DBManager.inst.DB_hero.Get(PlayerData.inst.cityId);
			if(heroData.spirit < visitInfo.costEnergy)
			{
				visitDlg.itemCost.color = Color.red;
			}
			else
			{
				visitDlg.itemCost.color = Color.white;
			}
            // The button needs a remaining visit and enough spirit; spirit equal to the cost
            // passes.
            visitDlg.attackBt.isEnabled = (leftCount > 0 && !(heroData.spirit < visitInfo.costEnergy));

			NGUITools.SetActive (visitDlg.itemIcon.gameObject, false);
			NGUITools.SetActive (visitDlg.spiritObj, true);
			NGUITools.SetActive (visitDlg.oldRewardObj, false);
			NGUITools.SetActive (visitDlg.scrollView.gameObject, true);

			// Starts at 1 for the drop-group item slot and adds one per non-empty display image;
			// for example, images 1 and 2 set gives 3 slots.
			int displayCount = 1;
			if (!string.IsNullOrEmpty (visitInfo.reward_display_image_1)) {
				displayCount++;
			}
			if (!string.IsNullOrEmpty (visitInfo.reward_display_image_2)) {
				displayCount++;
			}
			if (!string.IsNullOrEmpty (visitInfo.reward_display_image_3)) {
				displayCount++;
			}
			if (!string.IsNullOrEmpty (visitInfo.reward_display_image_4)) {
				displayCount++;
			}
			if (!string.IsNullOrEmpty (visitInfo.reward_display_image_5)) {
				displayCount++;
			}

			visitDlg.changeGetLabel.text = Utils.XLAT ("event_gold_chest_npc_guarantee");
			List<ItemStaticInfoComponent> comList = null;
			// Slot 0 gets the item and reward value through SetData, and every later slot gets the
			// image and name at its own index.
			visitDlg.rewardPrefabPool.GetSpawnCount (displayCount, ref comList, true);
			for (int i = 0; i < displayCount; i++) {
				if (i == 0) {
					comList[i].SetData (itemDropInfo.itemInternalId, visitInfo.specialItemRewardValue, null);
				} else {
					BuilderFactory.Instance.Build (comList [i].iconTexture, visitInfo.GetRewardDisplayImage(i));
					comList [i].nameLabel.text = visitInfo.GetRewardDisplayName(i);
				}
			}
			// Repositions after spawning so the grid lays out the new entry count, then scrolls
			// back to the start.
			visitDlg.rewardGrid.Reposition ();
			visitDlg.scrollView.ResetPosition ();
		}
	}
}
