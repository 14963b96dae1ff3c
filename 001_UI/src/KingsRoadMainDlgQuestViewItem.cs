/*
 * Renders one quest row of the KingsRoad dialog from a KingsRoadMainDlgQuestViewItemData and
 * handles its two buttons. Init fills the progress and description labels, picks the visible
 * widget from the quest state (go-to button, award button or completion label), and passes the
 * quest to the reward view. The go-to button routes to a guide or a linked screen and closes
 * popups. The award button sends a claim request and starts the reward collection animation at
 * once.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UI;

public class KingsRoadMainDlgQuestViewItem : ComponentRenderBase
{
	[SerializeField]
	UIButton mBtnGoTo;
	[SerializeField]
	UILabel mLabelGoTo;
	[SerializeField]
	UIButton mBtnAward;
	[SerializeField]
	UILabel mLabelAward;
	[SerializeField]
	UILabel mLabelComplete;
	[SerializeField]
	UILabel mLabelProgress;
	[SerializeField]
	UILabel mLabelBaseInfo;
	[SerializeField]
	KingsRoadMainDlgRewardView mRewardView;

	public override void Init()
	{
		KingsRoadMainDlgQuestViewItemData uidata = data as KingsRoadMainDlgQuestViewItemData;
		KingsRoad_SomDayQuestItem element = uidata.element;

		//进度1/1/
		if (element.questNetData.Progress >= element.questMainData.value)
		{
			mLabelProgress.text = string.Format("{0}[00ff00]{1}/{2}[-]", 
			                                    Utils.XLAT("event_king_road_progress"),
			                                    element.questNetData.Progress,
			                                    element.questMainData.value);
		}
		else
		{
			mLabelProgress.text = string.Format("{0}[e71200]{1}[-]/{2}", 
			                                    Utils.XLAT("event_king_road_progress"),
			                                    element.questNetData.Progress,
			                                    element.questMainData.value);
		}

		//基础描述
		if (!string.IsNullOrEmpty(element.questMainData.param))
		{
			// The comma-separated param values become the format arguments for the localised
			// description.
			string[] pl = element.questMainData.param.Split(',');
			if (pl != null && pl.Length > 0)
			{
				mLabelBaseInfo.text = Utils.XLAT_Extend(element.questMainData.description, pl);
			}
			else
			{
				mLabelBaseInfo.text = Utils.XLAT(element.questMainData.description);
			}
		}
		else
		{
			mLabelBaseInfo.text = Utils.XLAT(element.questMainData.description);
		}

		//初始化按键
		switch (element.questNetData.State)
		{
		case DB.KingsRoadQuestData.EQuestState.QUEST_STATE_DOING:
			{
				NGUITools.SetActive(mLabelComplete.gameObject, false);
				NGUITools.SetActive(mBtnGoTo.gameObject, true);
				NGUITools.SetActive(mBtnAward.gameObject, false);
			}
			break;
		case DB.KingsRoadQuestData.EQuestState.QUEST_STATE_DONE:
			{
				NGUITools.SetActive(mLabelComplete.gameObject, false);
				NGUITools.SetActive(mBtnGoTo.gameObject, false);
				NGUITools.SetActive(mBtnAward.gameObject, true);
			}
			break;
		case DB.KingsRoadQuestData.EQuestState.QUEST_STATE_COMMIT:
			{
				NGUITools.SetActive(mLabelComplete.gameObject, true);
				NGUITools.SetActive(mBtnGoTo.gameObject, false);
				NGUITools.SetActive(mBtnAward.gameObject, false);
			}
			break;
		}
		//GoTo必须要填，否则不显示
		if (element.questMainData.GoTo == 0)
		{
			NGUITools.SetActive(mBtnGoTo.gameObject, false);
		}

		//奖励列表
		mRewardView.SetData(element);
    }

	public override void Dispose()
	{

	}


	//======================================================================================
	public void OnGoToBtnClick()
	{
		KingsRoadMainDlgQuestViewItemData uidata = data as KingsRoadMainDlgQuestViewItemData;
		KingsRoad_SomDayQuestItem element = uidata.element;
		string mission_type =  element.questMainData.mission_type;
		
		//杀怪特殊处理，用杀怪小助理
		if (mission_type == "pve" || mission_type == "gve")
		{
			TinyAssistantProxy.Instance.StartKillMonsterGuide();
			return;
		}
		//天赋任务特殊处理
		if (mission_type == "talent")
		{
			TinyAssistantProxy.Instance.StartTalentGuide();
			return;
		}
		
		QuestLinkHUDInfo info = ConfigManager.inst.DB_QuestLinkHud.GetQuestLinkHudInfo(element.questMainData.GoTo);
		if (info != null)
			LinkerHub.Instance.Distribute(info.Param);
		
		// Reached whether or not a link entry was found.
		UIManager.inst.CloseAllPopup();
    }

	public void OnAwardBtnClick()
	{
		KingsRoadMainDlgQuestViewItemData uidata = data as KingsRoadMainDlgQuestViewItemData;
		KingsRoad_SomDayQuestItem element = uidata.element;

		System.Collections.Hashtable p1 = Utils.Hash("uid", element.questNetData.UID,
		                                             "quest_id", element.questNetData.Questid);
		// No callback is passed, so the animation below runs without waiting for the server's
		// answer.
		System.Action<bool, object> p2 = null;
		RequestManager.inst.SendRequest("kingsRoad:questReceiveReward", p1, p2);

		PlayItemAnim();
    }
	
	protected void PlayItemAnim()
	{
		KingsRoadMainDlgQuestViewItemData uidata = data as KingsRoadMainDlgQuestViewItemData;
		KingsRoad_SomDayQuestItem element = uidata.element;

		// The animator is cleared before queuing, so only this quest's rewards are collected.
		// Reward keys that are not numeric are logged and skipped, as are ids with no item config.
		var enumerator = element.questMainData.Rewards.rewards.GetEnumerator();
		RewardsCollectionAnimator.Instance.Clear();
		while (enumerator.MoveNext())
		{
			try
			{
				long item_id = long.Parse(enumerator.Current.Key);
				int item_num = enumerator.Current.Value;

				ItemStaticInfo itemInfo_SubType = ConfigManager.inst.DB_Items.GetItem(item_id);
				if (itemInfo_SubType != null)
				{
					ItemRewardInfo.Data item = new ItemRewardInfo.Data();
					item.count = item_num;
					item.icon = itemInfo_SubType.ImagePath;

					RewardsCollectionAnimator.Instance.items.Add(item);
				}
			}
			catch (System.FormatException ex)
			{
				D.Error("{0}: item_id = {1}, count = {2}", ex.Message, enumerator.Current.Key, enumerator.Current.Value);
			}
		}
		RewardsCollectionAnimator.Instance.CollectItems(true);
	}
}
