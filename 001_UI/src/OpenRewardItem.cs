/*
 * A clickable reward cell that shows how many times it can be claimed and reports each click with
 * its OpenRewardInteranlId.
 */
using System;
using UnityEngine;

public class OpenRewardItem : MonoBehaviour
{
    [SerializeField] UIEventTrigger _clickTrigger;
    [SerializeField] BoxCollider _collider;
    [SerializeField] UILabel _timesTxt;
    [SerializeField] GameObject _canClaimRect;

    public System.Action<long> OnClicked;
    public ItemStaticInfoComponent rewardItem;

    private long _times;

    public long OpenRewardInteranlId { get; set; }

    public long Times2Claim
    {
        get
        {
            return _times;
        }

        set
        {
            _times = value;
            _timesTxt.text = _times.ToString();
        }
    }

    public void EnableClick(bool val)
    {
        _collider.enabled = val;
        NGUITools.SetActive(_canClaimRect, val);
    }

    void OnEnable()
    {
        // Cleared before adding, so repeated enables keep exactly one click handler.
        _clickTrigger.onClick.Clear();
        EventDelegate ed = new EventDelegate(OnBtnClicked);
        _clickTrigger.onClick.Add(ed);
    }

    void OnDisable()
    {
        _clickTrigger.onClick.Clear();
    }

    private void OnBtnClicked()
    {
        if (null != OnClicked)
        {
            OnClicked(OpenRewardInteranlId);
        }
        // After a click the claimable marker hides, but the collider stays enabled until
        // EnableClick(false) is called.
        NGUITools.SetActive(_canClaimRect, false);
    }
}
