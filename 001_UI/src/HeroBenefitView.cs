/*
 * Fills a hero's benefit panel in three sections, each driven by config lookups on the card's
 * LegendId. The base section lists the current-level benefit and, below max level, the next-level
 * one. The star section lists every nonzero star benefit and highlights those the hero's current
 * stars reach. The suit section builds one text block covering every suit benefit across all valid
 * suit levels, then adds a tip row and a sorted row of the suit's hero cards. SetData stores the
 * card, tears down the suit section's pooled rows and generator, and rebuilds all three sections
 * before resetting the content table and scroll view.
 */
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using UI;

public class HeroBenefitView : BaseHandlerView<HeroParliamentNewDialog>
{
    [SerializeField] private UILabel m_lvlLbl;
    
    [SerializeField] private UITable _heroBaseBenefitTable;
    [SerializeField] private PrefabPool _heroBaseBenefitPool;
    
    [SerializeField] private ParliamentHeroStar _parliamentHeroStar;
    [SerializeField] private UITable _heroStarBenefitTable;
    [SerializeField] private PrefabPool _heroStarBenefitPool;
    
    [SerializeField] private UITable _heroSuitBenefitTable;
    [SerializeField] private PrefabPool _heroSuitBenefitPool;
    
    [SerializeField] private UITable _heroContentTable;
    [SerializeField] private UIScrollView _heroContentScrollView;
    
    [SerializeField] private UILabel _heroSuitName;
    
    private GameObjectPool _itemPool = new GameObjectPool();
    private TemplateAutoGenerator _autoGenerator;
    
    [SerializeField] private GameObject _heroSuitNode;
    [SerializeField] private GameObject _heroBaseNode;
    [SerializeField] private GameObject _heroStarNode;
    
    /// <summary>
    /// Rows handed out by the base and star PrefabPools through GetSpawnCount; callers index into
    /// these lists by position, so each must hold at least the count requested.
    /// </summary>
    List<HeroBookBenefitItem> _itemBaseBenefitList = new List<HeroBookBenefitItem>();
    List<HeroBookBenefitItem> _itemStarBenefitList = new List<HeroBookBenefitItem>();
    List<HeroBookBenefitItem> _itemSuitBenefitList = new List<HeroBookBenefitItem>();
    
    [SerializeField] protected GameObject _heroCardSuitPrefab;
    [SerializeField] protected HeroBookBenefitItem _benefitItemPrefab;
    
    /// <summary>
    /// Every suit-section row taken from _itemPool, kept so ClearSuitData can hide and release
    /// them.
    /// </summary>
    protected List<HeroBookBenefitItem> _itemBenefitList = new List<HeroBookBenefitItem>();
    
    private int _heroPosition;
    
    /// <summary>
    /// Text colours for benefits that apply now versus ones not yet reached; active rows also get a
    /// black outline, inactive rows none.
    /// </summary>
    private Color _benefitActiveColor = new Color(0.2f, 0.90588236f, 0.105882354f);
    private Color _benefitInactiveColor = new Color(0.105882354f, 0.06666667f, 0.03529412f);
    
    private DB.LegendCardData _legendCardData;

    public override void OnOpen()
    {
        base.OnOpen();

    }

    public override void OnClose()
    {
        base.OnClose();
        // Drops the card and list contents so the next open starts without stale data.
        ClearData();
    }
    
    public void SetData(DB.LegendCardData legendCardData)
    {
        _legendCardData = legendCardData;
        
        // ClearSuitData must run before Refresh because each refresh adds new pooled suit rows and
        // a new generator; without it the previous hero's suit rows would remain under the suit
        // table.
        ClearSuitData();
        
        Refresh();
    }

    private void ClearData()
    {
        // Only the list references are dropped here; the rows owned by the PrefabPools are not
        // released by this method.
        _itemBaseBenefitList.Clear();
        _itemStarBenefitList.Clear();
        _itemSuitBenefitList.Clear();
        _legendCardData = null;
        
        ClearSuitData();
    }
    
    private void ClearSuitData()
    {
        for (int i = 0; i < _itemBenefitList.Count; i++)
        {
            // Each row is hidden and returned to the pool before the pool itself is cleared.
            var go = _itemBenefitList[i].gameObject;
            go.SetActive(false);
            _itemPool.Release(go);
        }
        _itemBenefitList.Clear();
        
        _itemPool.Clear();
        
        // The generator only exists after a suit group with heroes has been shown, so it can still
        // be null.
        if (_autoGenerator != null)
        {
            _autoGenerator.Clear();
        }
    }
    
    private void Refresh()
    {
        // A null card hides all three sections and skips the rebuild.
        NGUITools.SetActive(_heroBaseNode, _legendCardData != null);
        NGUITools.SetActive(_heroStarNode, _legendCardData != null);
        NGUITools.SetActive(_heroSuitNode, _legendCardData != null);
        if (_legendCardData == null)
            return;
        
        UpdateHeroBaseBenefit();
        UpdateHeroStarBenefit();
        UpdateHeroSuitBenefit();

        // The outer table is repositioned only after the section tables have settled, then the
        // scroll view returns to its start.
        _heroContentTable.Reposition();
        _heroContentScrollView.ResetPosition();
    }
    
    private void UpdateHeroBaseBenefit()
    {
        var info = ConfigManager.inst.DB_ParliamentHero.Get(_legendCardData.LegendId);
        
        HeroBookBenefitItem item = null;
        if(info != null)
        {
            Dictionary<string, string> para = new Dictionary<string, string> ();
            // The level label gets parameter "0" as the current level and "1" as the max level;
            // for example a level 5 hero with max 10 passes "5" and "10".
            para.Add("0", _legendCardData != null ? _legendCardData.Level.ToString() : "1");
            para.Add("1", HeroCardUtils.GetHeroMaxLevel(_legendCardData.LegendId).ToString());
            m_lvlLbl.text = ScriptLocalization.GetWithPara("hero_xp_level_num", para);
            // Two rows are needed below max level (current and next), one at max level;
            // GetSpawnCount fills _itemBaseBenefitList to that count.
            if (!_legendCardData.IsMaxLevel)
            {
                _heroBaseBenefitPool.GetSpawnCount(2, ref _itemBaseBenefitList);
            }
            else
            {
                _heroBaseBenefitPool.GetSpawnCount(1, ref _itemBaseBenefitList);
            }
            
            // Row 0 shows the benefit value for the current level in the active style.
            item = CreateBenefitItem(_itemBaseBenefitList[0], Utils.XLAT("hero_group_benefit_current_level"),
                info.levelBenefit, info.GetLevelBenefitByLevel(_legendCardData.Level));
            
            item.SetTextColor(_benefitActiveColor);
            item.SetTextEffect(UILabel.Effect.Outline, Color.black);
            
            // Row 1 previews the value for level + 1 in the inactive style.
            if (!_legendCardData.IsMaxLevel)
            {
                item = CreateBenefitItem(_itemBaseBenefitList[1], Utils.XLAT("hero_group_benefit_next_level"),
                    info.levelBenefit, info.GetLevelBenefitByLevel(_legendCardData.Level + 1));
                
                item.SetTextColor(_benefitInactiveColor);
                item.SetTextEffect(UILabel.Effect.None, Color.black);
            }
        }
        
        // The last row written loses its separator line so the section does not end with one.
        if (item != null)
        {
            item.SetLineEnabled(false);
        }

        _heroBaseBenefitTable.Reposition();
    }

    private void UpdateHeroStarBenefit()
    {
        HeroBookBenefitItem item = null;
        
        // A missing hero config hides the star node again, overriding the visibility Refresh just
        // set.
        ParliamentHeroInfo info = ConfigManager.inst.DB_ParliamentHero.Get(_legendCardData.LegendId);
        if (info == null)
        {
            NGUITools.SetActive(_heroStarNode, false);
            return;
        }
        _parliamentHeroStar.SetData(info, _legendCardData, false);
        
        Dictionary<string, string> para = new Dictionary<string, string>();
        long current = HeroCardUtils.GetCurrentStars(_legendCardData.LegendId);
        
        // A first pass counts nonzero star benefits so the pool spawns exactly that many rows; for
        // example AllStarBenefit {101, 0, 102} gives two rows, and the second row belongs to index
        // 2.
        int benefitLineCount = 0;
        for(int i = 0; i < info.AllStarBenefit.Length; i++)
        {
            if (info.AllStarBenefit[i] != 0)
                benefitLineCount++;
        }
        _heroStarBenefitPool.GetSpawnCount(benefitLineCount, ref _itemStarBenefitList);
        
        int itemIndex = 0;
        for(int i = 0; i < info.AllStarBenefit.Length; i++)
        {
            // Remove then Add reuses one dictionary for every entry; Add alone would throw on the
            // repeated key "0".
            para.Remove("0");
            para.Add("0", info.AllStarRequirement[i].ToString());
            
            if (info.AllStarBenefit[i] != 0)
            {
                string label = ScriptLocalization.GetWithPara("hero_star_level_num", para);
                item = CreateBenefitItem(_itemStarBenefitList[itemIndex++], label,
                                                info.AllStarBenefit[i], info.AllStarBenefitValue[i]);    
                
                // A row is active once the current star count reaches its requirement; with 3
                // stars, rows requiring 1 to 3 are active and a 4-star row is not.
                if (current >= info.AllStarRequirement[i])
                {
                    item.SetTextColor(_benefitActiveColor);
                    item.SetTextEffect(UILabel.Effect.Outline, Color.black);
                }
                else
                {
                    item.SetTextColor(_benefitInactiveColor);
                    item.SetTextEffect(UILabel.Effect.None, Color.black);
                }
            }
        }

        if (item != null)
        {
            item.SetLineEnabled(false);
        }
        
        _heroStarBenefitTable.Reposition();
    }

    private void UpdateHeroSuitBenefit()
    {
        if (_legendCardData == null)
        {
            return;
        }

        ParliamentHeroInfo info = ConfigManager.inst.DB_ParliamentHero.Get(_legendCardData.LegendId);
        if(info == null) return;
        
        // Replaced below by a value from AllSuitRequirement and passed into the tip text.
        int benefitStartStar = 1;
        //议会属性
        ParliamentSuitGroupInfo suitGroupInfo = ConfigManager.inst.DB_ParliamentSuitGroup.Get(info.heroSuitGroup);
        if (suitGroupInfo != null)
        {
            NGUITools.SetActive(_heroSuitNode, true);
            string label = string.Empty;
            string content = string.Empty;
            string title = suitGroupInfo.Name + " ";
            int levelCount = 0;
            int currentLevel = 0;
            bool titleIsSet = false;
            // Keys are the distinct benefit ids across all valid suit levels; each key becomes one
            // line of the text block.
            Dictionary<long, PropertyDefinition> allBenefitIdDict = GetAllSuitBenefitIdDict(suitGroupInfo);
            // Suit levels are 1-based (index i is level i + 1), and any level with a non-positive
            // requirement in either array is skipped. currentLevel ends as the highest activated
            // level, or 0 if none is; for example, if levels 1 and 2 are active it is 2.
            for (int i = 0; i < suitGroupInfo.AllSuitBenefit.Length; i++)
            {
                long minCount = suitGroupInfo.AllSuitRequirement[i];
                long starCount = suitGroupInfo.AllSuitStarRequirement[i];
                
                if (minCount <= 0 || starCount <= 0) continue;
                
                bool isActivate = HeroCardUtils.IsBenefitActivated(i, suitGroupInfo);
                if (isActivate)
                {
                    currentLevel = i + 1;   
                }
            }

            // With an active level, the tip uses that level's AllSuitRequirement entry; with none,
            // it falls back to the first entry. For example, currentLevel 2 reads index 1.
            if (currentLevel <= suitGroupInfo.AllSuitRequirement.Length && currentLevel > 0)
            {
                benefitStartStar = suitGroupInfo.AllSuitRequirement[currentLevel - 1];
            }
            else
            {
                benefitStartStar = suitGroupInfo.AllSuitRequirement[0];
            }
            
            foreach (KeyValuePair<long,PropertyDefinition> kv in allBenefitIdDict)
            {
                // Each line is the benefit name followed by its value at every valid level, joined
                // by "/", with the current level's value wrapped in ColorConstant.Green.
                label = kv.Value.Name + ": \n";
                for (int i = 0; i < suitGroupInfo.AllSuitBenefit.Length; i++)
                {
                    long minCount = suitGroupInfo.AllSuitRequirement[i];
                    long starCount = suitGroupInfo.AllSuitStarRequirement[i];
                    
                    if (minCount <= 0 || starCount <= 0) continue;
                    
                    bool isCurrentLevel = currentLevel == i + 1;
                    string value = GetBenefitValueByLevel(suitGroupInfo, i + 1, kv.Key);
                    
                    label = label + (isCurrentLevel ? ColorConstant.FormatWithColor(value, ColorConstant.Green) : value) + "/"; 
                    
                    // The title gains one level entry per valid level, but only during the first
                    // benefit's pass, so later benefits do not repeat it.
                    if(!titleIsSet){
                        string squadLevel=Utils.XLAT("hero_council_squad_level");
                        title+=Utils.XLAT(isCurrentLevel?ColorConstant.FormatWithColor(squadLevel, ColorConstant.Green)+"/": squadLevel+"/",new object[]{"0", i+1});
                    }
                    
                }

                // Strips the trailing "/" left by the level loop.
                label = label.Remove(label.Length - 1);
                content = content + label + "\n";
                titleIsSet=true;
            }
            // Strips the newline appended after the final benefit line.
            content = content.Remove(content.Length - 1);
            
            // The whole text block becomes a single pooled row under the suit table and is tracked
            // for ClearSuitData.
            _itemPool.Initialize(_benefitItemPrefab.gameObject, _heroSuitBenefitTable.gameObject);
            GameObject go = _itemPool.AddChild(_heroSuitBenefitTable.gameObject);
            go.SetActive(true);
            HeroBookBenefitItem item = go.GetComponent<HeroBookBenefitItem>();
            _itemBenefitList.Add(item);
            item.SetData(content);
            item.SetLineEnabled(true);
                  
            List<ParliamentHeroInfo> parliamentHeroInfoList = ConfigManager.inst.DB_ParliamentHero.GetParliamentHerosBySuit((int)suitGroupInfo.internalId);
            // The tip receives the requirement chosen above and the suit name inside an NGUI
            // colour tag.
            string benefitTip = Utils.XLAT("hero_appoint_num_group_benefitshero_appoint_num_group_benefits",new object[]{0, benefitStartStar, 1, "[FD8900FF]" + suitGroupInfo.Name + "[-]"});
            CreateBenefitItem(_heroSuitBenefitTable.transform, benefitTip);
            
            UpdateHeroCardSuitInfo();

            _heroSuitBenefitTable.Reposition();
            
            // Strips the trailing "/" left by the title loop.
            title = title.Remove(title.Length - 1);
            _heroSuitName.text = title;
        }
        else
        {
            NGUITools.SetActive(_heroSuitNode, false);
        }
    }
    
    private void UpdateHeroCardSuitInfo()
    {
        if (_legendCardData == null)
        {
            return;
        }
        ParliamentHeroInfo parliamentHeroInfo = ConfigManager.inst.DB_ParliamentHero.Get(_legendCardData.LegendId);
        if (parliamentHeroInfo == null)
        {
            return;
        }
        ParliamentSuitGroupInfo suitGroupInfo = ConfigManager.inst.DB_ParliamentSuitGroup.Get(parliamentHeroInfo.heroSuitGroup);
        if (suitGroupInfo == null)
        {
            return;
        }
        List<ParliamentHeroInfo> parliamentHeroInfoList = ConfigManager.inst.DB_ParliamentHero.GetParliamentHerosBySuit(parliamentHeroInfo.heroSuitGroup);
        if (parliamentHeroInfoList == null || parliamentHeroInfoList.Count == 0)
        {
            return;
        }
        // Sort order: the selected hero first; then, when both heroes have player records, the
        // higher PositionAssigned first; then heroes with a record before those without; finally
        // ascending priority.
        parliamentHeroInfoList.Sort(delegate(ParliamentHeroInfo x, ParliamentHeroInfo y)
        {
            //第一优先级，放当前选中的武将
            if (x.internalId == _legendCardData.LegendId || y.internalId == _legendCardData.LegendId)
            {
                // If x is the selected hero, this compares false with true and gives -1, so x
                // sorts ahead of y.
                return (y.internalId == _legendCardData.LegendId).CompareTo(x.internalId == _legendCardData.LegendId);
            }
            DB.LegendCardData xData = DB.DBManager.inst.DB_LegendCard.GetLegendCardData(PlayerData.inst.uid, x.internalId);
            DB.LegendCardData yData = DB.DBManager.inst.DB_LegendCard.GetLegendCardData(PlayerData.inst.uid, y.internalId);
            //第二优先级，已上阵武将在前面
            if(xData != null && yData != null && xData.PositionAssigned != yData.PositionAssigned)
            {
                return yData.PositionAssigned.CompareTo(xData.PositionAssigned);
            }
            //第三优先级，已领取
            if((yData != null).CompareTo(xData != null) != 0)
            {
                return (yData != null).CompareTo(xData != null);
            }
            //第四优先级按优先级
            return x.priority.CompareTo(y.priority);
        });
        // A new generator is built on every call; the previous one was cleared by ClearSuitData
        // before Refresh.
        _autoGenerator = new TemplateAutoGenerator(null, _heroSuitBenefitTable, _heroCardSuitPrefab, null);
        _autoGenerator.Set(parliamentHeroInfoList);
        
        var dict = _autoGenerator.GetSlotDict();
        var ite = dict.GetEnumerator();
        while (ite.MoveNext())
        {
            // Every generated slot receives the selected hero's id.
            var slot = ite.Current.Value as HeroCardSuitSubSlot;
            slot.SetData(_legendCardData.LegendId);
        }
        ite.Dispose();
    }
    
    /// <summary>
    /// Keeps the first PropertyDefinition seen for each benefit id; repeats at later levels are
    /// ignored.
    /// </summary>
    private Dictionary<long, PropertyDefinition> GetAllSuitBenefitIdDict(ParliamentSuitGroupInfo suitGroupInfo)
    {
        Dictionary<long, PropertyDefinition> benefitIdDict = new Dictionary<long, PropertyDefinition>();
        
        for (int i = 0; i < suitGroupInfo.AllSuitBenefit.Length; i++)
        {
            long minCount = suitGroupInfo.AllSuitRequirement[i];
            long starCount = suitGroupInfo.AllSuitStarRequirement[i];
            
            if (minCount <= 0 || starCount <= 0) continue;
            List<Benefits.BenefitValuePair> list = suitGroupInfo.AllSuitBenefit[i].GetBenefitsPairs(false);
            for (int j = 0; j < list.Count; j++)
            {
                Benefits.BenefitValuePair benefitValuePair = list[j];
                if (!benefitIdDict.ContainsKey(benefitValuePair.internalID))
                {
                    benefitIdDict.Add(benefitValuePair.internalID, benefitValuePair.propertyDefinition);
                }
            }
        }
        return benefitIdDict;
    }
    
    /// <summary>
    /// Returns the display string for benefitId at a 1-based level, or "0%" when that level is
    /// skipped or lacks the benefit; level 3, for example, can match only index 2.
    /// </summary>
    private string GetBenefitValueByLevel(ParliamentSuitGroupInfo suitGroupInfo, int level, long benefitId)
    {
        for (int i = 0; i < suitGroupInfo.AllSuitBenefit.Length; i++)
        {
            long minCount = suitGroupInfo.AllSuitRequirement[i];
            long starCount = suitGroupInfo.AllSuitStarRequirement[i];
            
            if (minCount <= 0 || starCount <= 0) continue;
            List<Benefits.BenefitValuePair> benefitValuePairs = suitGroupInfo.AllSuitBenefit[i].GetBenefitsPairs(false);
            for (int j = 0; j < benefitValuePairs.Count; j++)
            {
                Benefits.BenefitValuePair benefitValuePair = benefitValuePairs[j];
                if (level == i + 1 && benefitValuePair.internalID == benefitId)
                {
                    return benefitValuePair.propertyDefinition.ConvertToDisplayString(benefitValuePair.value, false, false);
                }
            }
        }
        return "0%";
    }
    
    /// <summary>
    /// Looks up the property by id. An unknown id shows "unknow" with the raw value, and an empty
    /// prefix is left out of the text.
    /// </summary>
    private HeroBookBenefitItem CreateBenefitItem(HeroBookBenefitItem item, string prefix, long benefitId, float value)
    {
        PropertyDefinition def = ConfigManager.inst.DB_Properties[benefitId];
        string label = def != null ? def.Name : "unknow";
        string status = def != null ? def.ConvertToDisplayString(value, false, true) : value.ToString();
        if(string.IsNullOrEmpty(prefix))
            item.SetData(string.Format("{0} {1}", label, status));
        else
            item.SetData(string.Format("{0} {1} {2}", prefix, label, status));
        
        return item;
    }
    
    /// <summary>
    /// Rewrites an existing row with plain content in white.
    /// </summary>
    protected HeroBookBenefitItem CreateBenefitItem(HeroBookBenefitItem item, string content)
    {
        item.SetData(content);
        item.SetTextColor(ColorConstant.White);
        
        return item;
    }
    
    /// <summary>
    /// Takes a new pooled row under parent and records it in _itemBenefitList so ClearSuitData
    /// releases it.
    /// </summary>
    protected HeroBookBenefitItem CreateBenefitItem(Transform parent, string content)
    {
        _itemPool.Initialize(_benefitItemPrefab.gameObject, parent.gameObject);
        GameObject go = _itemPool.AddChild(parent.gameObject);
        go.SetActive(true);
        HeroBookBenefitItem item = go.GetComponent<HeroBookBenefitItem>();
        _itemBenefitList.Add(item);
        item.SetData(content);
        item.SetTextColor(ColorConstant.White);
        item.SetLineEnabled(true);
        
        return item;
    }
    
    /// <summary>
    /// Opens the suit info popup for the current hero; does nothing when no card is set.
    /// </summary>
    public void OnButtonInfoClicked()
    {
        if(_legendCardData != null)
            UIManager.inst.OpenPopup("HeroCard/HeroCardSuitInfoPopup",
                new HeroCardSuitInfoPopup.Parameter() {legendCardInternalId =_legendCardData.LegendId});
    }


    /// <summary>
    /// Builds one help line per valid suit level from its level number and star requirement; for
    /// example starCount 3 at index 1 passes "2" and "3". The help popup then shows a title plus
    /// these lines.
    /// </summary>
    public void OnHeroSuitClicked()
    {
        if (_legendCardData != null)
        {
            ParliamentHeroInfo parliamentHeroInfo = ConfigManager.inst.DB_ParliamentHero.Get(_legendCardData.LegendId);
            if(parliamentHeroInfo == null) return;
            
            string content = string.Empty;
            //议会属性
            ParliamentSuitGroupInfo suitGroupInfo = ConfigManager.inst.DB_ParliamentSuitGroup.Get(parliamentHeroInfo.heroSuitGroup);
            if (suitGroupInfo != null)
            {
                for (int i = 0; i < suitGroupInfo.AllSuitBenefit.Length; i++)
                {
                    long minCount = suitGroupInfo.AllSuitRequirement[i];
                    long starCount = suitGroupInfo.AllSuitStarRequirement[i];

                    if (minCount <= 0 || starCount <= 0) continue;
                    content += Utils.XLAT("hero_council_squad_levels", new object[]{"0", (i + 1).ToString(), "1", starCount.ToString()});
                    content += "\n";
                }
            }
        
            UIManager.inst.OpenPopup("HelpPopup",
                new HelpPopup.Parameter()
                {
                    customContent = new List<string>{ Utils.XLAT("hero_council_squad_levels_title"), content}
                });
        }
    }
}
