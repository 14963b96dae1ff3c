/*
 * Shows one hero's level, star and suit details for the legend id passed to Show, reading the
 * player's card from DB_LegendCard and the hero's static config from ConfigManager. Show stores
 * the id, clears earlier rows, re-subscribes to the star-upgrade message and card data changes,
 * and rebuilds all three sections; Hide clears rows and unsubscribes. Benefit rows are pooled
 * HeroBookBenefitItem copies tracked in _itemBenefitList, so ClearData can deactivate and release
 * them before every rebuild. A card data change rebuilds the view without resetting the scroll,
 * while a star-upgrade message only plays an effect on the new star.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DB;
using I2.Loc;
using UI;
using UnityEngine;

public class HeroInventoryHeroView : MonoBehaviour
{
    [SerializeField]
    protected UILabel _heroLevel;

    [SerializeField]
    protected UIProgressBar _levelProgressBar;

    [SerializeField]
    protected UILabel _levelProgressText;

    [SerializeField]
    protected UIButton _levelUpButton;

    [SerializeField]
    protected UIButton _fragmentGetButton;

    [SerializeField]
    protected ParliamentHeroStar _parliamentHeroStar;

    [SerializeField]
    protected UIProgressBar _heroStarProgressBar;

    [SerializeField]
    protected UILabel _heroStarProgressText;

    [SerializeField]
    protected UIButton _heroStarUpgradeButton;

    [SerializeField]
    protected UILabel _heroSuitName;

    [SerializeField]
    protected GameObject _heroSuitNode;

    [SerializeField]
    protected HeroBookBenefitItem _benefitItemPrefab;

    [SerializeField]
    protected UITable _heroBaseBenefitTable;

    [SerializeField]
    protected UITable _heroStarBenefitTable;

    [SerializeField]
    protected UITable _heroSuitBenefitTable;

    [SerializeField]
    protected UITable _heroContentTable;

    [SerializeField]
    protected UIScrollView _heroContentScrollView;

    [SerializeField]
    protected GameObject _heroCardSuitPrefab;

    /// <summary>
    /// Created by UpdateHeroCardSuitInfo to lay out the suit's hero cards. It stays null until a
    /// suit with heroes has been shown, and ClearData clears it on every rebuild.
    /// </summary>
    private TemplateAutoGenerator _autoGenerator;

    /// <summary>
    /// Every row created since the last ClearData. ClearData walks this list to hand the rows back
    /// to _itemPool, so any row not added here would never be released.
    /// </summary>
    protected List<HeroBookBenefitItem> _itemBenefitList = new List<HeroBookBenefitItem>();

    protected GameObjectPool _itemPool = new GameObjectPool();

    /// <summary>
    /// Id of the hero on display, set by Show and read by every update and click handler.
    /// </summary>
    protected long _legendId;

    /// <summary>
    /// Text color for benefits the player has reached. _normalColor below is the dark color for
    /// benefits not yet reached.
    /// </summary>
    protected Color _benefitActiveColor = new Color(51f / 255f, 231f / 255f, 27f / 255f);

    protected Color _normalColor = new Color(27f / 255f, 17f / 255f, 9f / 255f);

    public virtual void Show(long legendId)
    {
        NGUITools.SetActive(gameObject, true);
        // Both templates are hidden so that only pooled copies of them ever appear as rows or
        // cards.
        NGUITools.SetActive(_heroCardSuitPrefab, false);
        NGUITools.SetActive(_benefitItemPrefab.gameObject, false);
        _legendId = legendId;
        ClearData();
        // Removing before adding means calling Show again for another hero leaves one subscription
        // per event, not two.
        RemoveEventHandler();
        AddEventHandler();
        UpdateUI();
    }

    public void Hide()
    {
        NGUITools.SetActive(gameObject, false);
        ClearData();
        // Unsubscribing stops hub messages and card changes from rebuilding or animating a hidden
        // view.
        RemoveEventHandler();
    }

    /// <summary>
    /// Rebuilds the base, star and suit sections in that order, then repositions the outer table so
    /// the newly sized section tables stack without overlap. resetScroll is false when a data
    /// change triggers the rebuild, so the reader keeps their scroll position.
    /// </summary>
    private void UpdateUI(bool resetScroll = true)
    {
        // Old rows are released first so the sections below start from empty tables.
        ClearData();
        UpdateHeroBaseInfo();
        UpdateHeroStarInfo();
        UpdateHeroSuitInfo();
        _heroContentTable.Reposition();
        if (resetScroll)
        {
            _heroContentScrollView.ResetPosition();
        }
    }

    private void AddEventHandler()
    {
        MessageHub.inst.GetPortByAction("Legend:upgradeStar").AddEvent(OnLegendUpgraded);
        DBManager.inst.DB_LegendCard.onDataChanged += OnLegendDataChanged;
    }

    private void RemoveEventHandler()
    {
        MessageHub.inst.GetPortByAction("Legend:upgradeStar").RemoveEvent(OnLegendUpgraded);
        DBManager.inst.DB_LegendCard.onDataChanged -= OnLegendDataChanged;
    }

    /// <summary>
    /// The handler ignores which card changed, so a change to any card rebuilds this view.
    /// </summary>
    private void OnLegendDataChanged(LegendCardData data)
    {
        UpdateUI(false);
    }

    /// <summary>
    /// Only plays the star effect; it does not rebuild the rows.
    /// </summary>
    private void OnLegendUpgraded(object data)
    {
        ShowStarUpgradeEffect();
    }

    /// <summary>
    /// Makes a plain text row under parent: a pooled copy of the benefit template is shown, tracked
    /// for ClearData, given the text, colored white and given a divider line.
    /// </summary>
    protected HeroBookBenefitItem CreateBenefitItem(Transform parent, string content)
    {
        // Called before each row because rows go under different tables, and the pool is set to
        // the template and this parent each time.
        _itemPool.Initialize(_benefitItemPrefab.gameObject, parent.gameObject);
        GameObject gameObject = _itemPool.AddChild(parent.gameObject);
        gameObject.SetActive(true);
        HeroBookBenefitItem component = gameObject.GetComponent<HeroBookBenefitItem>();
        _itemBenefitList.Add(component);
        component.SetData(content);
        component.SetTextColor(ColorConstant.White);
        component.SetLineEnabled(true);
        return component;
    }

    /// <summary>
    /// Makes a row reading "prefix name value", or "name value" when prefix is null or empty, for
    /// the property benefitId. If no property definition is found, the name reads "unknow" and the
    /// value is the raw float text, so a row still appears. Text color, effect and line are left as
    /// the template has them, so callers set those.
    /// </summary>
    protected HeroBookBenefitItem CreateBenefitItem(Transform parent, string prefix, long benefitId, float value)
    {
        _itemPool.Initialize(_benefitItemPrefab.gameObject, parent.gameObject);
        GameObject gameObject = _itemPool.AddChild(parent.gameObject);
        gameObject.SetActive(true);
        HeroBookBenefitItem component = gameObject.GetComponent<HeroBookBenefitItem>();
        _itemBenefitList.Add(component);
        PropertyDefinition pD = ConfigManager.inst.DB_Properties[benefitId];
        string arg = pD != null ? pD.Name : "unknow";
        string arg2 = pD != null ? pD.ConvertToDisplayString(value, false, true) : value.ToString();
        if (string.IsNullOrEmpty(prefix))
        {
            component.SetData(string.Format("{0} {1}", arg, arg2));
        }
        else
        {
            component.SetData(string.Format("{0} {1} {2}", prefix, arg, arg2));
        }
        return component;
    }

    private void ClearData()
    {
        for (int i = 0; i < _itemBenefitList.Count; i++)
        {
            GameObject gameObject = _itemBenefitList[i].gameObject;
            // Rows are hidden before release so a released row does not stay visible until the
            // pool reuses it.
            gameObject.SetActive(false);
            _itemPool.Release(gameObject);
        }
        _itemBenefitList.Clear();
        _itemPool.Clear();
        if (_autoGenerator != null)
        {
            _autoGenerator.Clear();
        }
    }

    /// <summary>
    /// Fills the level text, XP bar, level-up button and fragment source button, then the base
    /// benefit rows. For a hero without a card the level reads "1", and the bar, XP text and
    /// level-up button keep whatever state they had.
    /// </summary>
    protected virtual void UpdateHeroBaseInfo()
    {
        LegendCardData legendCardData = DBManager.inst.DB_LegendCard.GetLegendCardData(PlayerData.inst.uid, _legendId);
        Dictionary<string, string> dictionary = new Dictionary<string, string>();
        dictionary.Add("0", (legendCardData != null) ? legendCardData.Level.ToString() : "1");
        dictionary.Add("1", HeroCardUtils.GetHeroMaxLevel(_legendId).ToString());
        _heroLevel.text = ScriptLocalization.GetWithPara("hero_xp_level_num", dictionary, true);
        if (legendCardData != null)
        {
            if (legendCardData.IsMaxLevel)
            {
                _levelProgressBar.value = 1f;
                _levelProgressText.text = Utils.XLAT("id_uppercase_maxed");
            }
            else
            {
                long requiredExpToNextLevel = HeroCardUtils.GetRequiredExpToNextLevel(legendCardData.LegendId, legendCardData.Level);
                // Example: 30 XP toward a 120 XP level gives 0.25 and the text "30/120"; Clamp01
                // keeps the bar within 0 to 1 if XP exceeds the requirement.
                _levelProgressBar.value = Mathf.Clamp01((float)legendCardData.CurrentLevelXP / requiredExpToNextLevel);
                _levelProgressText.text = $"{legendCardData.CurrentLevelXP}/{requiredExpToNextLevel}";
            }
            NGUITools.SetActive(_levelUpButton.gameObject, !legendCardData.IsMaxLevel);
        }
        ParliamentHeroInfo parliamentHeroInfo = ConfigManager.inst.DB_ParliamentHero.Get(_legendId);
        NGUITools.SetActive(_fragmentGetButton.gameObject, parliamentHeroInfo != null && parliamentHeroInfo.ShowDebirsSource);
        UpdateHeroBaseBenefit();
    }

    /// <summary>
    /// Adds up to two rows to the base table: the current level's benefit value in the active color
    /// with an outline and, unless the hero is at max level, the next level's value in the normal
    /// color without one. Nothing is added for a hero without a card or config.
    /// </summary>
    private void UpdateHeroBaseBenefit()
    {
        LegendCardData legendCardData = DBManager.inst.DB_LegendCard.GetLegendCardData(PlayerData.inst.uid, _legendId);
        if (legendCardData == null)
        {
            return;
        }
        ParliamentHeroInfo parliamentHeroInfo = ConfigManager.inst.DB_ParliamentHero.Get(legendCardData.LegendId);
        HeroBookBenefitItem heroBookBenefitItem = null;
        if (parliamentHeroInfo != null)
        {
            heroBookBenefitItem = CreateBenefitItem(_heroBaseBenefitTable.transform, Utils.XLAT("hero_group_benefit_current_level"), parliamentHeroInfo.levelBenefit, parliamentHeroInfo.GetLevelBenefitByLevel(legendCardData.Level));
            heroBookBenefitItem.SetTextColor(_benefitActiveColor);
            heroBookBenefitItem.SetTextEffect(UILabel.Effect.Outline, Color.black);
            if (!legendCardData.IsMaxLevel)
            {
                heroBookBenefitItem = CreateBenefitItem(_heroBaseBenefitTable.transform, Utils.XLAT("hero_group_benefit_next_level"), parliamentHeroInfo.levelBenefit, parliamentHeroInfo.GetLevelBenefitByLevel(legendCardData.Level + 1));
                heroBookBenefitItem.SetTextColor(_normalColor);
                heroBookBenefitItem.SetTextEffect(UILabel.Effect.None, Color.black);
            }
        }
        // heroBookBenefitItem holds the last row made, and turning its line off leaves no divider
        // under the final row of the table.
        if (heroBookBenefitItem != null)
        {
            heroBookBenefitItem.SetLineEnabled(false);
        }
        _heroBaseBenefitTable.Reposition();
    }

    /// <summary>
    /// Sets the star widget, the fragment bar and the star upgrade button, then the star benefit
    /// rows. A full hero shows a full bar with the maxed text and no upgrade button.
    /// </summary>
    protected virtual void UpdateHeroStarInfo()
    {
        LegendCardData legendCardData = DBManager.inst.DB_LegendCard.GetLegendCardData(PlayerData.inst.uid, _legendId);
        if (legendCardData == null)
        {
            return;
        }
        ParliamentHeroInfo parliamentHeroInfo = ConfigManager.inst.DB_ParliamentHero.Get(legendCardData.LegendId);
        if (parliamentHeroInfo != null)
        {
            _parliamentHeroStar.SetData(parliamentHeroInfo, legendCardData, false);
            if (HeroCardUtils.IsHeroStarFull(legendCardData.LegendId))
            {
                _heroStarProgressBar.value = 1f;
                _heroStarProgressText.text = Utils.XLAT("id_uppercase_maxed");
            }
            else
            {
                long currentFragments = HeroCardUtils.GetCurrentFragments(legendCardData.LegendId);
                int nextStarFragments = HeroCardUtils.GetNextStarFragments(legendCardData.LegendId);
                // Example: 12 fragments toward a 40 fragment star gives 0.3 and the text "12/40".
                _heroStarProgressBar.value = (float)currentFragments / nextStarFragments;
                _heroStarProgressText.text = $"{currentFragments}/{nextStarFragments}";
            }
            NGUITools.SetActive(_heroStarUpgradeButton.gameObject, !HeroCardUtils.IsHeroStarFull(legendCardData.LegendId));
        }
        UpdateHeroStarBenefit();
    }

    /// <summary>
    /// Adds one row per star tier whose benefit id is not zero, labelled with that tier's star
    /// requirement. Tiers already reached by the current star count use the active color with an
    /// outline, the rest the normal color. Example: at 3 stars, tiers needing 1 and 3 stars are
    /// active and one needing 5 is not.
    /// </summary>
    private void UpdateHeroStarBenefit()
    {
        LegendCardData legendCardData = DBManager.inst.DB_LegendCard.GetLegendCardData(PlayerData.inst.uid, _legendId);
        if (legendCardData == null)
        {
            return;
        }
        HeroBookBenefitItem heroBookBenefitItem = null;
        ParliamentHeroInfo parliamentHeroInfo = ConfigManager.inst.DB_ParliamentHero.Get(legendCardData.LegendId);
        long currentStars = HeroCardUtils.GetCurrentStars(legendCardData.LegendId);
        for (int i = 0; i < parliamentHeroInfo.AllStarBenefit.Length; i++)
        {
            if (parliamentHeroInfo.AllStarBenefit[i] != 0)
            {
                // The star requirement fills parameter "0" of the localized star label and becomes
                // the row's prefix.
                string content = Utils.XLAT("hero_star_level_num", "0", parliamentHeroInfo.AllStarRequirement[i].ToString());
                heroBookBenefitItem = CreateBenefitItem(_heroStarBenefitTable.transform, content, parliamentHeroInfo.AllStarBenefit[i], parliamentHeroInfo.AllStarBenefitValue[i]);
                if (currentStars >= parliamentHeroInfo.AllStarRequirement[i])
                {
                    heroBookBenefitItem.SetTextColor(_benefitActiveColor);
                    heroBookBenefitItem.SetTextEffect(UILabel.Effect.Outline, Color.black);
                }
                else
                {
                    heroBookBenefitItem.SetTextColor(_normalColor);
                    heroBookBenefitItem.SetTextEffect(UILabel.Effect.None, Color.black);
                }
            }
        }
        // As in the base section, the last row loses its divider.
        if (heroBookBenefitItem != null)
        {
            heroBookBenefitItem.SetLineEnabled(false);
        }
        _heroStarBenefitTable.Reposition();
    }

    /// <summary>
    /// Builds the suit section from the hero's suit group: a title of the group name followed by
    /// one level marker per qualifying tier, one multi-line row listing every suit property with
    /// its value at each qualifying tier, an appointment row, and the cards of the suit's heroes.
    /// The active tier's marker and values are wrapped in green. A hero without a suit group hides
    /// the whole node.
    /// </summary>
    protected virtual void UpdateHeroSuitInfo()
    {
        ParliamentHeroInfo parliamentHeroInfo = ConfigManager.inst.DB_ParliamentHero.Get(_legendId);
        if (parliamentHeroInfo == null)
        {
            return;
        }
        int shownRequirement = 1;
        ParliamentSuitGroupInfo parliamentSuitGroupInfo = ConfigManager.inst.DB_ParliamentSuitGroup.Get(parliamentHeroInfo.heroSuitGroup);
        if (parliamentSuitGroupInfo != null)
        {
            NGUITools.SetActive(_heroSuitNode, true);
            string benefitText = string.Empty;
            string propertyLine = string.Empty;
            string suitTitle = parliamentSuitGroupInfo.Name + " ";
            int activeTier = 0;
            bool titleBuilt = false;
            Dictionary<long, PropertyDefinition> allSuitBenefitIdDict = GetAllSuitBenefitIdDict(parliamentSuitGroupInfo);
            // Only tiers whose hero-count and star requirements are both positive are counted. The
            // last activated tier wins, so activeTier is its 1-based index, or 0 when none is active.
            for (int i = 0; i < parliamentSuitGroupInfo.AllSuitBenefit.Length; i++)
            {
                long heroReq = parliamentSuitGroupInfo.AllSuitRequirement[i];
                long starReq = parliamentSuitGroupInfo.AllSuitStarRequirement[i];
                if (heroReq > 0 && starReq > 0)
                {
                    bool activated = HeroCardUtils.IsBenefitActivated(i, parliamentSuitGroupInfo);
                    if (activated)
                    {
                        activeTier = i + 1;
                    }
                }
            }
            // With no active tier the hero requirement at index 0 is shown; otherwise that of the
            // active tier, e.g. activeTier 2 shows AllSuitRequirement[1].
            if (activeTier <= parliamentSuitGroupInfo.AllSuitRequirement.Length && activeTier > 0)
            {
                shownRequirement = parliamentSuitGroupInfo.AllSuitRequirement[activeTier - 1];
            }
            else
            {
                shownRequirement = parliamentSuitGroupInfo.AllSuitRequirement[0];
            }
            // Each property becomes "Name: " and a newline, then its value at every qualifying
            // tier joined by "/", e.g. values 5%, 10% and 15% with tier 2 active give "5%/10%/15%"
            // with the 10% in green. A tier that lacks the property contributes "0%".
            foreach (KeyValuePair<long, PropertyDefinition> item in allSuitBenefitIdDict)
            {
                propertyLine = item.Value.Name + ": \n";
                for (int j = 0; j < parliamentSuitGroupInfo.AllSuitBenefit.Length; j++)
                {
                    long heroReq = parliamentSuitGroupInfo.AllSuitRequirement[j];
                    long starReq = parliamentSuitGroupInfo.AllSuitStarRequirement[j];
                    if (heroReq > 0 && starReq > 0)
                    {
                        bool isActiveTier = activeTier == j + 1;
                        string benefitValueByLevel = GetBenefitValueByLevel(parliamentSuitGroupInfo, j + 1, item.Key);
                        propertyLine = propertyLine + (isActiveTier ? ColorConstant.FormatWithColor(benefitValueByLevel, ColorConstant.Green) : benefitValueByLevel) + "/";
                        // Title markers are added only during the first property's pass, because
                        // titleBuilt turns true after it; each marker is the localized squad level
                        // text for tier j+1 followed by "/".
                        if (!titleBuilt)
                        {
                            string heroSuitActivateString = Utils.XLAT("hero_council_squad_level");
                            suitTitle += Utils.XLAT(isActiveTier ? (ColorConstant.FormatWithColor(heroSuitActivateString, ColorConstant.Green) + "/") : (heroSuitActivateString + "/"), "0", j + 1);
                        }
                    }
                }
                // Trims the trailing "/" from the value list. The line after the loop likewise trims the
                // trailing newline. Both assume at least one property and one qualifying tier,
                // otherwise Remove gets -1.
                propertyLine = propertyLine.Remove(propertyLine.Length - 1);
                benefitText = benefitText + propertyLine + "\n";
                titleBuilt = true;
            }
            benefitText = benefitText.Remove(benefitText.Length - 1);
            // The combined text goes into a single pooled row made here directly and tracked in
            // _itemBenefitList, so ClearData releases it with the others.
            _itemPool.Initialize(_benefitItemPrefab.gameObject, _heroSuitBenefitTable.gameObject);
            GameObject gameObject = _itemPool.AddChild(_heroSuitBenefitTable.gameObject);
            gameObject.SetActive(true);
            HeroBookBenefitItem component = gameObject.GetComponent<HeroBookBenefitItem>();
            _itemBenefitList.Add(component);
            component.SetData(benefitText);
            component.SetLineEnabled(true);
            List<ParliamentHeroInfo> parliamentHerosBySuit = ConfigManager.inst.DB_ParliamentHero.GetParliamentHerosBySuit((int)parliamentSuitGroupInfo.internalId);
            // The hero count comes from shownRequirement, and the group name is wrapped in an NGUI
            // color tag.
            string appointText = Utils.XLAT("hero_appoint_num_group_benefitshero_appoint_num_group_benefits", "0", shownRequirement, "1", $"[FD8900FF]{parliamentSuitGroupInfo.Name}[-]");
            CreateBenefitItem(_heroSuitBenefitTable.transform, appointText).SetTextEffect(UILabel.Effect.Outline, Color.black);
            // The suit cards are generated into the same table before Reposition, so the table
            // lays out the rows and cards together.
            UpdateHeroCardSuitInfo();
            _heroSuitBenefitTable.Reposition();
            // Drops the trailing "/" of the last marker; when no tier qualified, it drops the
            // space after the group name instead.
            suitTitle = suitTitle.Remove(suitTitle.Length - 1);
            _heroSuitName.text = suitTitle;
        }
        else
        {
            NGUITools.SetActive(_heroSuitNode, false);
        }
    }

    /// <summary>
    /// Lists the heroes of the shown hero's suit group as cards in the suit table through
    /// TemplateAutoGenerator, and passes the shown hero's id to each generated slot. It returns
    /// early when the hero, its group or the group's hero list is missing or empty.
    /// </summary>
    private void UpdateHeroCardSuitInfo()
    {
        ParliamentHeroInfo parliamentHero = ConfigManager.inst.DB_ParliamentHero.Get(_legendId);
        if (parliamentHero == null)
        {
            return;
        }
        ParliamentSuitGroupInfo parliamentSuitGroupInfo = ConfigManager.inst.DB_ParliamentSuitGroup.Get(parliamentHero.heroSuitGroup);
        if (parliamentSuitGroupInfo == null)
        {
            return;
        }
        List<ParliamentHeroInfo> parliamentHerosBySuit = ConfigManager.inst.DB_ParliamentHero.GetParliamentHerosBySuit(parliamentHero.heroSuitGroup);
        if (parliamentHerosBySuit == null || parliamentHerosBySuit.Count == 0)
        {
            return;
        }
        // Ordering: the shown hero first; then, when both are owned, assigned heroes before
        // unassigned; then owned before unowned; then ascending priority. Example: when x is the
        // shown hero, false.CompareTo(true) gives -1, so x sorts first.
        parliamentHerosBySuit.Sort(delegate (ParliamentHeroInfo x, ParliamentHeroInfo y)
        {
            if (x.internalId == _legendId || y.internalId == _legendId)
            {
                return (y.internalId == _legendId).CompareTo(x.internalId == _legendId);
            }
            LegendCardData legendCardData = DBManager.inst.DB_LegendCard.GetLegendCardData(PlayerData.inst.uid, x.internalId);
            LegendCardData legendCardData2 = DBManager.inst.DB_LegendCard.GetLegendCardData(PlayerData.inst.uid, y.internalId);
            if (legendCardData != null && legendCardData2 != null && legendCardData.PositionAssigned != legendCardData2.PositionAssigned)
            {
                return legendCardData2.PositionAssigned.CompareTo(legendCardData.PositionAssigned);
            }
            int ownedCompare = (legendCardData2 != null).CompareTo(legendCardData != null);
            if (ownedCompare != 0)
            {
                return ownedCompare;
            }
            return x.priority.CompareTo(y.priority);
        });
        _autoGenerator = new TemplateAutoGenerator(null, _heroSuitBenefitTable, _heroCardSuitPrefab, null);
        _autoGenerator.Set(parliamentHerosBySuit);
        Dictionary<long, TemplateBaseUI> slotDict = _autoGenerator.GetSlotDict();
        foreach (KeyValuePair<long, TemplateBaseUI> item in slotDict)
        {
            (item.Value as HeroCardSuitSubSlot).SetData(_legendId);
        }
    }

    /// <summary>
    /// Collects the distinct property ids used by any qualifying tier, keeping the first definition
    /// met for each id. UpdateHeroSuitInfo writes one text line per entry.
    /// </summary>
    private Dictionary<long, PropertyDefinition> GetAllSuitBenefitIdDict(ParliamentSuitGroupInfo suitGroupInfo)
    {
        Dictionary<long, PropertyDefinition> dictionary = new Dictionary<long, PropertyDefinition>();
        for (int i = 0; i < suitGroupInfo.AllSuitBenefit.Length; i++)
        {
            long heroReq = suitGroupInfo.AllSuitRequirement[i];
            long starReq = suitGroupInfo.AllSuitStarRequirement[i];
            if (heroReq > 0 && starReq > 0)
            {
                List<Benefits.BenefitValuePair> benefitsPairs = suitGroupInfo.AllSuitBenefit[i].GetBenefitsPairs(false);
                for (int j = 0; j < benefitsPairs.Count; j++)
                {
                    Benefits.BenefitValuePair benefitValuePair = benefitsPairs[j];
                    if (!dictionary.ContainsKey(benefitValuePair.internalID))
                    {
                        dictionary.Add(benefitValuePair.internalID, benefitValuePair.propertyDefinition);
                    }
                }
            }
        }
        return dictionary;
    }

    /// <summary>
    /// Returns the display string for benefitId in the tier at 1-based level, or "0%" when that
    /// tier does not qualify or lacks the property. Example: level 2 matches only pairs from index
    /// 1, so a property set only in tiers 1 and 3 yields "0%".
    /// </summary>
    private string GetBenefitValueByLevel(ParliamentSuitGroupInfo suitGroupInfo, int level, long benefitId)
    {
        string result = "0%";
        for (int i = 0; i < suitGroupInfo.AllSuitBenefit.Length; i++)
        {
            long heroReq = suitGroupInfo.AllSuitRequirement[i];
            long starReq = suitGroupInfo.AllSuitStarRequirement[i];
            if (heroReq > 0 && starReq > 0)
            {
                List<Benefits.BenefitValuePair> benefitsPairs = suitGroupInfo.AllSuitBenefit[i].GetBenefitsPairs(false);
                for (int j = 0; j < benefitsPairs.Count; j++)
                {
                    Benefits.BenefitValuePair benefitValuePair = benefitsPairs[j];
                    if (level == i + 1 && benefitValuePair.internalID == benefitId)
                    {
                        return benefitValuePair.propertyDefinition.ConvertToDisplayString(benefitValuePair.value, false, false);
                    }
                }
            }
        }
        return result;
    }

    private void ShowStarUpgradeEffect()
    {
        LegendCardData legendCardData = DBManager.inst.DB_LegendCard.GetLegendCardData(PlayerData.inst.uid, _legendId);
        if (legendCardData != null)
        {
            // The star widget's child at index Star is used, so with Star at 3 the fourth child is
            // taken, and its first child, the effect object, is turned on with a sound.
            Transform child = _parliamentHeroStar.transform.GetChild((int)legendCardData.Star);
            if ((bool)child)
            {
                Transform child2 = child.GetChild(0);
                if ((bool)child2)
                {
                    AudioManager.Instance.StopAndPlaySound("sfx_city_gemstone_refine");
                    NGUITools.SetActive(child2.gameObject, true);
                }
            }
        }
    }

    /// <summary>
    /// Opens the level-up popup with the player's card; nothing happens for a hero without one.
    /// </summary>
    public void OnLevelUpgradeClicked()
    {
        LegendCardData legendCardData = DBManager.inst.DB_LegendCard.GetLegendCardData(PlayerData.inst.uid, _legendId);
        if (legendCardData != null)
        {
            UIManager.inst.OpenPopup("HeroCard/HeroCardLevelUpPopup", new HeroCardLevelUpPopup.Parameter
            {
                legendCardData = legendCardData
            });
        }
    }

    /// <summary>
    /// Star info is looked up by the current star count as a string key. The level is checked
    /// before fragments: below nextNeedLevel a popup names the needed level; with too few fragments
    /// a popup names the shortfall, e.g. 25 of 40 shows 15; otherwise the upgrade request is sent
    /// and its callback ignores the result.
    /// </summary>
    public void OnStarUpgradeClicked()
    {
        LegendCardData legendCardData = DBManager.inst.DB_LegendCard.GetLegendCardData(PlayerData.inst.uid, _legendId);
        if (legendCardData != null)
        {
            ParliamentHeroStarInfo parliamentHeroStarInfo = ConfigManager.inst.DB_ParliamentHeroStar.Get(HeroCardUtils.GetCurrentStars(legendCardData.LegendId).ToString());
            if (parliamentHeroStarInfo != null)
            {
                if (legendCardData.Level >= parliamentHeroStarInfo.nextNeedLevel)
                {
                    long currentFragments = HeroCardUtils.GetCurrentFragments(legendCardData.LegendId);
                    long nextStarFragments = HeroCardUtils.GetNextStarFragments(legendCardData.LegendId);
                    if (currentFragments >= nextStarFragments)
                    {
                        Hashtable hashtable = new Hashtable();
                        hashtable.Add("legend_id", legendCardData.LegendId);
                        MessageHub.inst.GetPortByAction("Legend:upgradeStar").SendRequest(hashtable, delegate (bool ret, object data)
                        {
                        }, true);
                        return;
                    }
                    string content = Utils.XLAT("id_uppercase_okay");
                    string title = Utils.XLAT("hero_fragments_too_low_title");
                    Dictionary<string, string> dictionary = new Dictionary<string, string>();
                    dictionary.Add("0", (nextStarFragments - currentFragments).ToString());
                    dictionary.Add("1", legendCardData.HeroFragmentName);
                    string content2 = ScriptLocalization.GetWithPara("hero_fragments_too_low_description", dictionary, true);
                    UIManager.inst.OpenPopup("Marksman/CommonConfirmPopup", new CommonConfirmPopup.Parameter
                    {
                        title = title,
                        content = content2,
                        confirmButtonText = content
                    });
                }
                else
                {
                    string content3 = Utils.XLAT("id_uppercase_okay");
                    string title2 = Utils.XLAT("hero_level_too_low_title");
                    Dictionary<string, string> dictionary2 = new Dictionary<string, string>();
                    dictionary2.Add("0", parliamentHeroStarInfo.nextNeedLevel.ToString());
                    string content4 = ScriptLocalization.GetWithPara("hero_level_too_low_description", dictionary2, true);
                    UIManager.inst.OpenPopup("Marksman/CommonConfirmPopup", new CommonConfirmPopup.Parameter
                    {
                        title = title2,
                        content = content4,
                        confirmButtonText = content3
                    });
                }
            }
        }
    }

    /// <summary>
    /// Opens a help popup with one line per qualifying tier giving its 1-based level and star
    /// requirement. Without a suit group the list text is empty but the popup still opens.
    /// </summary>
    public void OnHeroSuitClicked()
    {
        ParliamentHeroInfo parliamentHeroInfo = ConfigManager.inst.DB_ParliamentHero.Get(_legendId);
        if (parliamentHeroInfo != null)
        {
            string text = string.Empty;
            ParliamentSuitGroupInfo parliamentSuitGroupInfo = ConfigManager.inst.DB_ParliamentSuitGroup.Get(parliamentHeroInfo.heroSuitGroup);
            if (parliamentSuitGroupInfo != null)
            {
                for (int i = 0; i < parliamentSuitGroupInfo.AllSuitBenefit.Length; i++)
                {
                    long heroReq = parliamentSuitGroupInfo.AllSuitRequirement[i];
                    long starReq = parliamentSuitGroupInfo.AllSuitStarRequirement[i];
                    if (heroReq > 0 && starReq > 0)
                    {
                        text += Utils.XLAT("hero_council_squad_levels", "0", (i + 1).ToString(), "1", starReq.ToString());
                        text += "\n";
                    }
                }
            }
            UIManager.inst.OpenPopup("HelpPopup", new HelpPopup.Parameter
            {
                customContent = new List<string>
                {
                    Utils.XLAT("hero_council_squad_levels_title"),
                    text
                }
            });
        }
    }
}
