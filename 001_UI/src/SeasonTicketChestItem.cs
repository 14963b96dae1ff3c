/*
 * Chest cell in the season ticket draw. It plays its opening animation when a broadcast event
 * names its index, and when the animation ends it raises the event that shows the chest's rewards.
 */
using System;
using UnityEngine;

// 抽奖宝箱控件类
public class SeasonTicketChestItem : MonoBehaviour
{
    public Func<int, long, bool> Tell_OnClick;

    public GameObject mContainer;

    public UITexture mChestIcon;

    public UITexture mChestOpenIcon;

    public int mIndex;

    public long mChestInteralId;
    
    public Animator rewardAnimator;

    public AnimationEventReceiver rewardEventReceiver;

    #region

    public void SetData(int index_, long interalId_)
    {
        mIndex = index_;
        mChestInteralId = interalId_;

        // Enable, play from normalized time 0, and Update(0) to apply the first frame, then
        // disable, so the chest stays frozen at its start pose until an open request arrives.
        rewardAnimator.enabled = true;
        rewardAnimator.Play("ani_jipiao_baoxiangkaiqi_01", -1, 0);
        rewardAnimator.Update(0);
        rewardAnimator.enabled = false;
        NGUITools.SetActive(mChestIcon.gameObject, true);
        NGUITools.SetActive(mChestOpenIcon.gameObject, false);
    }

    // 宝箱控件常驻，  使用 OnEnable OnDisable 维护开箱动画
    void OnEnable()
    {
        rewardAnimator.enabled = false;
        NGUITools.SetActive(mChestIcon.gameObject, true);

        // Subscribed here and removed in OnDisable so that only active chests react.
        rewardEventReceiver.onAnimationEnd += OnAnimationEndEvent;
        SeasonTicketEvent.Tell_OnPlayOpenChestAnimation += OnPlayOpenAnimation;
    }

    void OnDisable()
    {
        rewardEventReceiver.onAnimationEnd -= OnAnimationEndEvent;
        SeasonTicketEvent.Tell_OnPlayOpenChestAnimation -= OnPlayOpenAnimation;
    }

    private void OnAnimationEndEvent()
    {
        if (null != SeasonTicketEvent.Tell_ShowRewardsInChest)
        {
            SeasonTicketEvent.Tell_ShowRewardsInChest();
        }
    }

    public void OnItemClicked()
    {
    }

    private void OnPlayOpenAnimation(int index_)
    {
        // Every chest hears the same broadcast; only the chest with the matching index animates.
        if (index_ != mIndex)
        { return; }

        rewardAnimator.enabled = true;
        // Rebind resets the animator so the opening animation restarts from its default state.
        rewardAnimator.Rebind();
    }
    #endregion
}
