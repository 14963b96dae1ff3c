/*
 * Builds a summary of the bonuses that the player's positioned heroes give. Opening rewires the
 * close button and calls UpdateUI. UpdateUI collects the player's legend cards that hold a
 * position into a map keyed by position, then empties the table. It then either shows the no-hero
 * root or appends three sections in order: card bonuses, squad (suit) bonuses and totals from
 * equipped artifacts. Each section clones the title and item templates as children of the table,
 * and the table is repositioned once after every row exists.
 */
using System.Collections.Generic;
using DB;
using UI;
using UnityEngine;

public class HeroParliamentAdditionPopup : Popup
{
    [SerializeField]
    private UITable _BenefitsTable;
    [SerializeField]
    private GameObject _BenefitTitleTemplate;
    [SerializeField]
    private GameObject _BenefitItemTemplate;
    [SerializeField]
    private UIButton m_closeBtn;
    [SerializeField]
    private GameObject m_noHeroRoot;
    
    #region Base

    public override void OnOpen(UIControler.UIParameter orgParam = null)
    {
        base.OnShow(orgParam);

        // Clearing first keeps a reopen from stacking a second click handler on the button.
        m_closeBtn.onClick.Clear();
        m_closeBtn.onClick.Add(new EventDelegate(OnClickCloseBtn));

        UpdateUI();
    }

    public override void OnClose(UIControler.UIParameter orgParam)
    {
        base.OnClose(orgParam);

        m_closeBtn.onClick.Clear();
    }

    #endregion

    private void UpdateUI()
    {
        // Keyed by position, so each position contributes one card; a second card claiming a taken
        // position is logged and ignored, and the first one is kept.
        var heroDic = new Dictionary<long, LegendCardData>();
        var allHeroData = DBManager.inst.DB_LegendCard.GetLegendCardDataListByUid(PlayerData.inst.uid);
        foreach (var heroData in allHeroData)
        {
            if (heroData.PositionAssigned)
            {
                if (heroDic.ContainsKey(heroData.Position))
                {
                    D.Error("Exists the same position_{0} hero card", heroData.Position);
                    continue;
                }

                heroDic.Add(heroData.Position, heroData);
            }
        }

        // The table is emptied before the empty check, so a player with no positioned heroes sees
        // only the no-hero root and no leftover rows.
        UIUtils.ClearTable(_BenefitsTable);
        if (heroDic.Count == 0)
        {
            NGUITools.SetActive(m_noHeroRoot, true);
            return;
        }

        NGUITools.SetActive(m_noHeroRoot, false);
        //1. 全部英雄加成:
        //1.a)卡片
        UpdateHeroBenefits(heroDic);
        //1.b)小队
        UpdateSuitBenefits();

        //2.武器加成
        UpdateArtifactBenefits(heroDic);

        // Repositioned once, after all three sections have added their rows.
        _BenefitsTable.Reposition();
    }

    private void UpdateSuitBenefits()
    {
        List<ParliamentSuitGroupInfo> suitGroupInfos = ConfigManager.inst.DB_ParliamentSuitGroup.GetParliamentSuitGroupInfoList();
        if (suitGroupInfos.Count == 0)
        {
            return;
        }

        // The squad header is added whenever any suit group is configured, even if no group ends
        // up with an activated level.
        var benefitTitleItem = NGUITools.AddChild(_BenefitsTable.gameObject, _BenefitTitleTemplate);
        NGUITools.SetActive(benefitTitleItem, true);
        var label = benefitTitleItem.transform.Find("Label").GetComponent<UILabel>() ;
        label.text = Utils.XLAT("hero_weapon_benefit_squad");

        // Each valid (need and star above zero) activated tier index i sets selectedBenefitLevel
        // to i + 1, so the last such tier wins. currentNum then takes that tier's member
        // requirement, or the first tier's requirement when the level is 0 or out of range.
        // Example: requirements [2,4,6] with tiers 0 and 1 activated give level 2 and currentNum
        // 4.
        int currentNum = 1;
        int selectedBenefitLevel = 0;
        foreach (var suitGroup in suitGroupInfos)
        {
            for (int i = 0; i < suitGroup.AllSuitBenefit.Length; i++)
            {
                var need = suitGroup.AllSuitRequirement[i];
                var star = suitGroup.AllSuitStarRequirement[i];
                if (need <= 0 || star <= 0)
                {
                    continue;
                }
                bool isActivated = HeroCardUtils.IsBenefitActivated(i, suitGroup);
                if (isActivated)
                {
                    selectedBenefitLevel = i + 1;
                }
            }

            if (selectedBenefitLevel <= suitGroup.AllSuitRequirement.Length && selectedBenefitLevel > 0)
            {
                currentNum = suitGroup.AllSuitRequirement[selectedBenefitLevel - 1];
            }
            else
            {
                currentNum = suitGroup.AllSuitRequirement[0];
            }

            // A group whose suit id has no hero config adds no rows.
            var parliamentHeroInfos = ConfigManager.inst.DB_ParliamentHero.GetParliamentHerosBySuit((int)suitGroup.internalId);
            if (parliamentHeroInfos == null)
            {
                continue;
            }


            // Walks tiers from highest to lowest and, because of the break, renders only the first
            // activated one. That gives a level header, a line with currentNum and the group name
            // in NGUI color markup, and, for a valid tier, a detail item filled by HeroCardUtils.
            for (int i = suitGroup.AllSuitBenefit.Length - 1; i >= 0; i--)
            {
                if (!HeroCardUtils.IsBenefitActivated(i, suitGroup))
                {
                    continue;
                }

                benefitTitleItem = NGUITools.AddChild(_BenefitsTable.gameObject, _BenefitTitleTemplate);
                NGUITools.SetActive(benefitTitleItem, true);
                var bookBenefitTitleItem = benefitTitleItem.transform.Find("Label").GetComponent<UILabel>();
                bookBenefitTitleItem.text = Utils.XLAT("parliament_hero_suit_level_", "0", suitGroup.Name, "1", (i + 1).ToString());

                var titleText = Utils.XLAT("hero_appoint_num_group_benefitshero_appoint_num_group_benefits", "0", currentNum, "1", "[FD8900FF]" + suitGroup.Name + "[-]");
                CreateBenefitItem(_BenefitsTable.transform, titleText);

                long need = suitGroup.AllSuitRequirement[i];
                long star = suitGroup.AllSuitStarRequirement[i];
                if (need > 0 && star > 0)
                {
                    var item = NGUITools.AddChild(_BenefitsTable.gameObject, _BenefitItemTemplate);
                    item.SetActive(true);
                    var itemControler = item.GetComponent<HeroBookBenefitItem>();
                    HeroCardUtils.InitSuitBenefitItem(itemControler, i, suitGroup, true);
                }
                break;
            }
        }
    }

    /// <summary>
    /// 法器加成总计
    /// </summary>
    private void UpdateArtifactBenefits(Dictionary<long, LegendCardData> heroDic)
    {
        // The header and rows appear only when at least one artifact bonus exists; an id with no
        // property definition gets no row.
        List<KeyValuePair<long, float>> allBenefits = GetArtifactBenefits(heroDic);

        if (allBenefits.Count > 0)
        {
            var benefitTitleItem = NGUITools.AddChild(_BenefitsTable.gameObject, _BenefitTitleTemplate);
            NGUITools.SetActive(benefitTitleItem, true);
            var label = benefitTitleItem.transform.Find("Label").GetComponent<UILabel>();
            label.text = Utils.XLAT("hero_weapon_benefit_weapon");

            foreach (var kv in allBenefits)
            {
                PropertyDefinition pd = ConfigManager.inst.DB_Properties[kv.Key];
                if (pd == null)
                {
                    continue;
                }

                var benefitItem = NGUITools.AddChild(_BenefitsTable.gameObject, _BenefitItemTemplate);
                NGUITools.SetActive(benefitItem, true);

                label = benefitItem.transform.Find("Label").GetComponent<UILabel>();
                // Each row shows the property name followed by the value as that property
                // definition formats it.
                label.text = string.Format("{0} {1}", pd.Name, pd.ConvertToDisplayStringValue(kv.Value, true));
            }
        }
    }

    /// <summary>
    /// 获取英雄身上佩戴的所有护卫的加成
    /// </summary>
    private List<KeyValuePair<long, float>> GetArtifactBenefits(Dictionary<long, LegendCardData> heroDic)
    {
        // Sums each benefit id across the artifacts of all positioned heroes, skipping heroes with
        // no artifact, no benefit set or no pairs. Example: two artifacts granting id 101 with
        // 0.05 and 0.10 give one entry, 101 = 0.15. The list is returned sorted by ascending id.
        var dicBenefits = new Dictionary<long, float>();
        var tmpBenefits = new List<KeyValuePair<long, float>>();
        foreach (var kv in heroDic)
        {
            var heroData = kv.Value;
            if (heroData.ArtifactInfo == null)
            {
                continue;
            }

            if (heroData.ArtifactInfo.benefits == null)
            {
                continue;
            }

            var infos = heroData.ArtifactInfo.benefits.GetBenefitsPairs(false);
            if (infos.Count == 0)
            {
                continue;
            }

            foreach (var info in infos)
            {
                if (dicBenefits.ContainsKey(info.internalID))
                {
                    dicBenefits[info.internalID] += info.value;
                }
                else
                {
                    dicBenefits.Add(info.internalID, info.value);
                }
            }
        }

        foreach (var kv in dicBenefits)
        {
            tmpBenefits.Add(new KeyValuePair<long, float>(kv.Key, kv.Value));
        }
        tmpBenefits.Sort((x, y) => { return x.Key.CompareTo(y.Key); });

        return tmpBenefits;
    }



    private void UpdateHeroBenefits(Dictionary<long, LegendCardData> heroDic)
    {
        // Same layout as the artifact section, under the basic header and with ids lacking a
        // property definition skipped.
        List<KeyValuePair<long, float>> allBenefits = GetHeroBenefits(heroDic);

        if (allBenefits.Count > 0)
        {
            var benefitTitleItem = NGUITools.AddChild(_BenefitsTable.gameObject, _BenefitTitleTemplate);
            NGUITools.SetActive(benefitTitleItem, true);
            var label = benefitTitleItem.transform.Find("Label").GetComponent<UILabel>();
            label.text = Utils.XLAT("hero_weapon_benefit_basic");

            foreach (var kv in allBenefits)
            {
                PropertyDefinition pd = ConfigManager.inst.DB_Properties[kv.Key];
                if (pd == null)
                {
                    continue;
                }

                var benefitItem = NGUITools.AddChild(_BenefitsTable.gameObject, _BenefitItemTemplate);
                NGUITools.SetActive(benefitItem, true);

                label = benefitItem.transform.Find("Label").GetComponent<UILabel>();
                label.text = string.Format("{0} {1}", pd.Name, pd.ConvertToDisplayStringValue(kv.Value, true));
            }
        }
    }

    private List<KeyValuePair<long, float>> GetHeroBenefits(Dictionary<long, LegendCardData> heroDic)
    {
        // For each hero that has a config entry, adds the level bonus under its levelBenefit id.
        // It also adds every star tier whose requirement is positive and no higher than the card's
        // star, summing values by id. Example: star requirements [1,3,5] and a 3-star card add
        // tiers 0 and 1 but not 2.
        var dicBenefits = new Dictionary<long, float>();
        var tmpBenefits = new List<KeyValuePair<long, float>>();
        foreach (var kv in heroDic)
        {
            var heroData = kv.Value;
            var parliamentHeroInfo = ConfigManager.inst.DB_ParliamentHero.Get(heroData.LegendId);
            if (parliamentHeroInfo == null)
            {
                continue;
            }
            //1.a)卡片
            float cardLevelBenefit = parliamentHeroInfo.GetLevelBenefitByLevel(heroData.Level);
            if (dicBenefits.ContainsKey(parliamentHeroInfo.levelBenefit))
            {
                dicBenefits[parliamentHeroInfo.levelBenefit] += cardLevelBenefit;
            }
            else
            {
                dicBenefits.Add(parliamentHeroInfo.levelBenefit, cardLevelBenefit);
            }

            for (int i = 0, imax = parliamentHeroInfo.AllStarRequirement.Length; i < imax; ++i)
            {
                int star = parliamentHeroInfo.AllStarRequirement[i];
                if (heroData.Star >= star && star > 0)
                {
                    long benefitId = parliamentHeroInfo.AllStarBenefit[i];
                    float benefitValue = parliamentHeroInfo.AllStarBenefitValue[i];

                    if (dicBenefits.ContainsKey(benefitId))
                    {
                        dicBenefits[benefitId] += benefitValue;
                    }
                    else
                    {
                        dicBenefits.Add(benefitId, benefitValue);
                    }
                }
            }
        }

        foreach (var kv in dicBenefits)
        {
            tmpBenefits.Add(new KeyValuePair<long, float>(kv.Key, kv.Value));
        }
        tmpBenefits.Sort((x, y) => { return x.Key.CompareTo(y.Key); });

        return tmpBenefits;
    }

    /// <summary>
    /// Instantiates the item template under parent with unit scale and zero local position, then
    /// sets its text, white color and line; UpdateSuitBenefits uses it for the squad summary line.
    /// </summary>
    protected HeroBookBenefitItem CreateBenefitItem(Transform parent, string content)
    {
        var child = Instantiate<GameObject>(_BenefitItemTemplate);
        child.transform.SetParent(parent);
        child.transform.localScale = Vector3.one;
        child.transform.localPosition = Vector3.zero;
        child.SetActive(true);

        HeroBookBenefitItem item = child.GetComponent<HeroBookBenefitItem>();
        item.SetData(content);
        item.SetTextColor(ColorConstant.White);
        item.SetLineEnabled(true);

        return item;
    }
}
