/*
 * Plays the reward reveal animation for season ticket drops, one drop group per animation pass.
 * SetData queues the groups and PlayRewardAnimation starts playback. Each end-of-animation
 * callback from the event receiver then feeds the next group until the queue is empty; at that
 * point the final visibility is set and SeasonTicketEvent.Tell_ShowResultUiView is raised. During
 * a pass, FeedAnimationData records a colour for each icon slot through AddEffect, and named
 * animation events later use those colours to show orange or purple effects and play a sound. All
 * of these share m_drops, which is null when nothing is queued for playback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class SeasonTicketRewardAnimationCtrl : MonoBehaviour {

	//物品图标在界面上的具体位置
	public List<ItemStaticInfoComponent> m_itemList;

	/// <summary>
	/// Animator that drives the reveal; it is kept disabled until a group is fed.
	/// </summary>
	public Animator rewardAnimator;

	/// <summary>
	/// Source of the animation-end and named animation events that drive the queue.
	/// </summary>
	public AnimationEventReceiver rewardEventReceiver;

	public GameObject m_zBlocker;

	public GameObject m_bg;

	/// <summary>
	/// Orange and purple effect objects for each icon slot, indexed like m_itemList; effects are
	/// skipped entirely if either list is null or empty.
	/// </summary>
	public List<GameObject> mOrangeEffects;

	public List<GameObject> mPurpleEffects;

	//判断是否含有需要显示特效的道具的标记
	public EQUIPMENT_COLOR[] mValidEffects;

	//保存当前抽取道具分组的信息
	private Queue<List<SeasonTicketComposeAndUseInfo.DropItem>> m_drops;

	//标记当前抽取道具分组的数量
	private bool m_isOnlyOne;
	//标记是否免费抽取
	private bool _isFree;

	void OnEnable()
	{
		// Subscribing here and unsubscribing in OnDisable keeps the handlers from being added
		// twice when the object is toggled.
		rewardEventReceiver.onAnimationEnd += OnOneAnimationEnd;
		rewardEventReceiver.onAnimationEvent += OnOneAnimationEvent;
		rewardAnimator.enabled = false;
		// Rebind resets the disabled animator so that a later enable starts from its initial
		// state.
		rewardAnimator.Rebind();
	}

	void OnDisable()
	{
		rewardEventReceiver.onAnimationEnd -= OnOneAnimationEnd;
		rewardEventReceiver.onAnimationEvent -= OnOneAnimationEvent;
	}

	private void OnOneAnimationEnd()
	{
		// End events that arrive after playback has finished, or before SetData, are ignored.
		if (null == m_drops)
			return;
			
		if (m_drops.Count > 0)
			FeedAnimationData(m_drops.Dequeue());
		else
		{
			// Setting m_drops to null makes later end events do nothing. A single group leaves
			// this object and the background shown with the blocker off; several groups hide this
			// object and leave the blocker on.
			m_drops = null;
			NGUITools.SetActive(this.gameObject,m_isOnlyOne? true : false);

			NGUITools.SetActive(m_zBlocker,m_isOnlyOne? false : true);
			NGUITools.SetActive(m_bg,m_isOnlyOne? true : false);

			if (SeasonTicketEvent.Tell_ShowResultUiView != null)
				SeasonTicketEvent.Tell_ShowResultUiView(m_isOnlyOne);
		}
	}

	private void OnOneAnimationEvent(string name_)
	{
		switch (name_)
		{
			case "effect1":
				// Events effect1 to effect4 map to slots 0 to 3; SetData sizes mValidEffects to at
				// least four entries, so these indices stay in range.
				showEffect(0,mValidEffects[0]);
				break;
			case "effect2":
				showEffect(1,mValidEffects[1]);
				break;
			case "effect3":
				showEffect(2,mValidEffects[2]);
				break;
			case "effect4":
				showEffect(3,mValidEffects[3]);
				break;
		}
	}


	/// <summary>
	/// Queues the drop groups for playback. A paid draw plays each group as its own animation pass,
	/// while a free draw merges every group into one list so a single pass shows them all. Effect
	/// colours reset to one empty slot per icon (at least four) here, and AddEffect fills them in later.
	/// </summary>
	public void SetData(SeasonTicketComposeAndUseInfo dropGroupInfos_,bool isFree = false)
	{
		_isFree = isFree;
		if (!_isFree)
		{
			m_drops = new Queue<List<SeasonTicketComposeAndUseInfo.DropItem>>(dropGroupInfos_.MAllDropGroupInfo);
		}
		else
		{
			var tmpList = new List<SeasonTicketComposeAndUseInfo.DropItem>();
			for (int i = 0; i < dropGroupInfos_.MAllDropGroupInfo.Count; i++)
			{
				var tmpItem = dropGroupInfos_.MAllDropGroupInfo[i];
				tmpList.AddRange(tmpItem);
			}
			m_drops = new Queue<List<SeasonTicketComposeAndUseInfo.DropItem>>();
			m_drops.Enqueue(tmpList);
		}

		// A free draw always queues one merged group, so it always counts as only one; a paid draw
		// with three groups sets this to false and turns the blocker on.
		m_isOnlyOne = (1 == m_drops.Count);

		NGUITools.SetActive(m_zBlocker,m_isOnlyOne ? false : true);
		NGUITools.SetActive(m_bg,false);
		mValidEffects = new EQUIPMENT_COLOR[Mathf.Max(4, m_itemList.Count)];
	}

	public void PlayRewardAnimation()
	{
		if (null == m_drops)
			return;

		if (!_isFree)
			NGUITools.SetActive(this.gameObject, true);
		else
			NGUITools.SetActive(this.gameObject, true);
		// Calling the end handler directly dequeues and plays the first group.
		OnOneAnimationEnd();
	}

	private void FeedAnimationData(List<SeasonTicketComposeAndUseInfo.DropItem> oneGroup_)
	{
		int index = -1;
		//刷新道具的显示
		m_itemList.ForEach((x)=>
		{
			NGUITools.SetActive(x.gameObject, false);
		});
		
		foreach (var oneItem in oneGroup_)
		{
			++index;
			// Groups larger than the number of icon slots are cut off at that count.
			if (index >= m_itemList.Count)
				break;
			ItemStaticInfo tItemInfo = ConfigManager.inst.DB_Items.GetItem(oneItem.internalId_);
			var tmpEffectName = ConfigManager.inst.DB_HonorPassTreasure.GetDropItemEffetName(oneItem.internalId_);
			m_itemList[index].SetData(tItemInfo,oneItem.amount_);
			NGUITools.SetActive(m_itemList[index].gameObject, true);
			
			AddEffect(index,tmpEffectName);
		}


		//刷新动画
		rewardAnimator.enabled = true;
		//播放动画
		rewardAnimator.Rebind();
		if (_isFree)
		{
			string tran = "ani_jipiao_jianglifeichu_{0}";
			// Free draws pick an animator state by group size: up to five items uses the size in
			// the state name, and more uses the "ten" variant. Paid draws play whatever state the
			// animator starts in after Rebind.
			if (oneGroup_.Count <= 5)
				tran = string.Format(tran, oneGroup_.Count);
			else
			{
				tran = string.Format(tran, "ten");
			}

			rewardAnimator.Play(tran);
		}
	}

	/// <summary>
	///添加特效 
	/// </summary>
	/// <param name="idx_"></param>
	/// <param name="effectName_"></param>
	private void AddEffect(int idx_, string effectName_)
	{
		if (null == mOrangeEffects || mOrangeEffects.Count == 0)
			return;
		if (null == mPurpleEffects || mPurpleEffects.Count == 0)
			return;
		// Both effects are turned off first, so a slot reused from a previous group starts clean.
		NGUITools.SetActive(mPurpleEffects[idx_], false);
		NGUITools.SetActive(mOrangeEffects[idx_], false);
		if (String.IsNullOrEmpty(effectName_))
		{
			mValidEffects[idx_] = EQUIPMENT_COLOR.WHITE;
		} else if ("fx_jipiao_jiangliicon_chengse" == effectName_)
		{
			mValidEffects[idx_] = EQUIPMENT_COLOR.ORANGE;
		}
		else if ("fx_jipiao_jiangliicon_zise" == effectName_)
		{
			mValidEffects[idx_] = EQUIPMENT_COLOR.PURPLE;
		}
		else
		{
			mValidEffects[idx_] = EQUIPMENT_COLOR.WHITE;
		}
	}

	/// <summary>
	/// 播放特效
	/// </summary>
	/// <param name="idx_"></param>
	/// <param name="color_"></param>
	private void showEffect(int idx_, EQUIPMENT_COLOR color_)
	{
		if (null == mOrangeEffects || mOrangeEffects.Count == 0)
			return;
		if (null == mPurpleEffects || mPurpleEffects.Count == 0)
			return;
		if (color_ == EQUIPMENT_COLOR.ORANGE)
		{
			// Deactivating before activating restarts the effect if it was already on.
			NGUITools.SetActive(mOrangeEffects[idx_], false);
			NGUITools.SetActive(mOrangeEffects[idx_], true);
			NGUITools.SetActive(mPurpleEffects[idx_], false);
			AudioManager.Instance.PlaySound("sfx_season_ticket_item_special",false);
		}
		else if (color_ == EQUIPMENT_COLOR.PURPLE)
		{
			NGUITools.SetActive(mPurpleEffects[idx_], false);
			NGUITools.SetActive(mPurpleEffects[idx_], true);
			NGUITools.SetActive(mOrangeEffects[idx_], false);
			AudioManager.Instance.PlaySound("sfx_season_ticket_item_normal",false);
		}
		else
		{
			NGUITools.SetActive(mPurpleEffects[idx_], false);
			NGUITools.SetActive(mOrangeEffects[idx_], false);
			AudioManager.Instance.PlaySound("sfx_season_ticket_item_normal",false);
		}
	}

	//use for skip
	public void OnSkipClicked()
	{
		// Emptying the queue makes the next animation end take the finish branch instead of
		// feeding another group.
		if (null != m_drops)
			m_drops.Clear();
	}
}
