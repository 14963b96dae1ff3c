/*
 * One day's hero card in the three-year super login. UpdateUI looks up that day's entry in the
 * anniversary group and shows the hero from the first reward item that has a hero card. It also
 * shows the calendar date of the day and either reveals the card or shows a shadow with teaser
 * text, depending on the reward state. PlayClaimAnimation starts the animator and effects, then
 * updates and reveals the card after a delay. Presses are passed to OnCardPressed, except on days
 * that cannot be claimed yet.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ThreeYearSuperLoginHeroSlot : MonoBehaviour
{
    [SerializeField] private Animator               _animator   = null;
    /// <summary>
    /// A 1-based day: day 1 is the event's StartTime, and day n is n-1 days later.
    /// </summary>
    [SerializeField] private int                    _currentDay = 0;
    [SerializeField] private UILabel                _dayDetailText = null;
    [SerializeField] private UITexture              _textureHero = null;
    [SerializeField] private GameObject[]           _allActiveEffect = null;
    [SerializeField] private ParliamentHeroCard     _parliamentHeroCard = null;
    [SerializeField] private GameObject       _parliamentHeroCardShadow = null;

    public Action<SuperLoginMainInfo> OnCardPressed;

    private SuperLoginMainInfo _mainInfo = null;
    /// <summary>
    /// Seconds between starting the claim animation and revealing the card.
    /// </summary>
    [SerializeField]
    private float _hideShadowDelay = 2.0f;


    public int CurrentDay
    {
        get
        {
            return _currentDay;
        }
        set
        {
            _currentDay = value;
        }
    }

    /// <summary>
    /// The animator and effects stay off until PlayClaimAnimation, and the card's level is never
    /// shown.
    /// </summary>
    void Awake()
    {
        if (_animator)
        {
            _animator.enabled = false;
        }
        foreach (GameObject go in _allActiveEffect)
        {
            go.SetActive(false);
        }
        _parliamentHeroCard.SetLevelVisible(false);
    }

    public void PlayClaimAnimation()
    {
        if (_animator)
        {
            _animator.enabled = true;
        }
        SetActiveEffectVisible(true);
        // The card is refreshed and revealed only after the delay, so the effects play over the
        // shadowed card first.
        StartCoroutine(DelayShowCoroutine());
    }

    private IEnumerator DelayShowCoroutine()
    {
        yield return new WaitForSeconds(_hideShadowDelay);
        AudioManager.Instance.PlaySound("sfx_celebration_3_year_got_hero", false);
        UpdateUI();
        SetShadowVisible(false);
    }

    private void SetActiveEffectVisible(bool visible)
    {
        foreach (GameObject go in _allActiveEffect)
        {
            go.SetActive(visible);
        }
    }

    /// <summary>
    /// Stars are shown exactly when the shadow is hidden.
    /// </summary>
    private void SetShadowVisible(bool visible)
    {
        _parliamentHeroCard.SetStarVisible(!visible);
        _parliamentHeroCardShadow.SetActive(visible);
    }

    public void UpdateUI()
    {
        // If the list is null or has no entry for this day, the method returns early and leaves
        // the display unchanged.
        List<SuperLoginMainInfo> listMainInfo = ConfigManager.inst.DB_SuperLoginMain.GetSuperLoginMainInfoListByGroup(SuperLoginPayload.Instance.AnniversaryGroupType);
        if (listMainInfo != null)
        {
            _mainInfo = listMainInfo.Find(x => x.day == _currentDay);
        }
        if (_mainInfo == null)
            return;
        Dictionary<string, int> dicRewards = _mainInfo.Rewards.rewards;
        ParliamentHeroCardInfo tmpParliamentHeroCard = null;
        // Scans the reward ids, which are stored as strings. A key that fails to parse becomes 0.
        // The loop stops at the first id found in the item table, even if that item has no hero
        // card.
        foreach (KeyValuePair<string, int> pair in dicRewards)
        {
            long internalId = 0;
            long.TryParse(pair.Key, out internalId);
            ItemStaticInfo itemInfo =
               ConfigManager.inst.DB_Items.GetItem(internalId);

            if (itemInfo != null)
            {
                tmpParliamentHeroCard =
                    ConfigManager.inst.DB_ParliamentHeroCard.GetParliamentHeroCardInfoByItemId(itemInfo.internalId);

                break;
            }
        }

        if (tmpParliamentHeroCard != null)
        {
            var heroInfo = ConfigManager.inst.DB_ParliamentHero.Get(tmpParliamentHeroCard.heroId);
            _parliamentHeroCard.SetData(heroInfo, false);
        }

        long startTime = SuperLoginPayload.Instance.StartTime;
        // Adds whole days to the start time. For example, day 3 is startTime + 2 * 86400.
        long _time = startTime + (_currentDay - 1) * 24 * 3600;

        // Shows month.day as UTC numbers without zero padding, for example "7.5" for 5 July.
        _dayDetailText.text = string.Format("{0}.{1}", GetMonth(_time), GetDay(_time));

        switch (_mainInfo.RewardState)
        {
            // Only a claimed day reveals the card. Every other state keeps the shadow and replaces
            // the name with teaser text.
            case SuperLoginPayload.DailyRewardState.HAS_GOT:
                SetShadowVisible(false);
                break;
            case SuperLoginPayload.DailyRewardState.EXPIRED:
            case SuperLoginPayload.DailyRewardState.CAN_GET:
            case SuperLoginPayload.DailyRewardState.CANT_GET:
                _parliamentHeroCard.LabelName.text = I2.Loc.ScriptLocalization.Get("event_3_year_celebration_popup_tease", true);
                SetShadowVisible(true);
                break;
        }
    }

    private int GetDay(long time)
    {
        DateTime _timeDetail = Utils.ServerTime2UTCDateTime(time);
        return _timeDetail.Day;
    }

    private int GetMonth(long time)
    {
        DateTime _timeDetail = Utils.ServerTime2UTCDateTime(time);
        return _timeDetail.Month;
    }

    public void OnDailyCardPressed()
    {
        // CANT_GET presses are ignored without feedback. If no entry was found, the callback still
        // runs, with null.
        if (_mainInfo != null && _mainInfo.RewardState == SuperLoginPayload.DailyRewardState.CANT_GET)
        {
            return;
        }

        if (OnCardPressed != null)
        {
            OnCardPressed(_mainInfo);
        }
    }
}
