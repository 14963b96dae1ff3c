/*
 * Builds a hero's weapon (artifact) panel from a DB.LegendCardData. SetData is the entry point. It
 * shows a lock message until HeroArtifactManager reports the required stronghold level, and
 * otherwise runs RefreshUI, which fills the level preview strip, the equipment view and the base
 * benefit table. Clicking a preview entry refills the benefits and equipment for that entry and
 * asks the logic handler to show the portrait at its quality, while the stored card stays the
 * same. m_lvlPreviewInfos and m_lvlPreviewItemList share indices, and that is how preview views
 * are matched to config rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class HeroWeaponView : BaseHandlerView<HeroParliamentNewDialog>
{
    [SerializeField] PrefabPool m_lvlPreviewPool;

    [SerializeField] UILabel m_weaponLockLbl;
    [SerializeField] GameObject m_unlockRoot;
    [SerializeField] GameObject m_noWeaponRoot;
    [SerializeField] GameObject m_weaponRoot;

    [SerializeField] UIScrollView m_lvlPreviewScrollView;
    [SerializeField] GameObject m_lvlPreviewRoot;
    [SerializeField] UIGrid m_lvlPreviewGrid;

    [SerializeField] UILabel m_hint_txt;
    [SerializeField] UnityEngine.Transform m_benifitRootUpY;
    [SerializeField] UnityEngine.Transform m_benifitRootDownY;
    [SerializeField] UnityEngine.GameObject m_benefitRoot;
    [SerializeField] UIScrollView m_benefitScrollView;

    [SerializeField] EquipmentUnitItemView m_equipment;
    [SerializeField] UILabel m_benifitTitle;
    [SerializeField] UITable m_allBenefitTabel;

    [SerializeField] UITable _heroBaseBenefitTable;
    [SerializeField] PrefabPool _heroBaseBenefitPool;

    /// <summary>
    /// Preview rows for the current artifact, filtered to quality 3 and above. Row i here is shown
    /// by view i in m_lvlPreviewItemList.
    /// </summary>
    private List<ParliamentHeroArtifactInfo> m_lvlPreviewInfos;
    List<EquipmentUnitItemView> m_lvlPreviewItemList = new List<EquipmentUnitItemView>();

    int _heroPosition;
    DB.LegendCardData _legendCardData;
    long m_artifactId;
    #region benefit item
    /// <summary>
    /// Pooled benefit rows. Only the first benefits.Count entries are filled on each update.
    /// </summary>
    List<HeroBookBenefitItem> _itemBaseBenefitList = new List<HeroBookBenefitItem>();
    #endregion
    #region artifact level 
    /// <summary>
    /// Benefit text colours, given as 0–255 channel values divided by 255. The active colour marks
    /// the equipped artifact's benefits, and the inactive one marks a previewed artifact that isn't
    /// equipped.
    /// </summary>
    readonly Color _benefitActiveColor = new Color(51.0f/255.0f, 231.0f/255.0f, 27.0f/255.0f);
    readonly Color _benefitInactiveColor = new Color(27.0f/255.0f, 17.0f/255.0f, 9.0f/255.0f);
    #endregion
    public override void OnOpen()
    {
        base.OnOpen();
    }
    public override void OnClose()
    {
        base.OnClose();
        // With the card cleared, RefreshUI returns at once until SetData runs again.
        ClearData();
    }

    public void SetData(DB.LegendCardData legendCardData)
    {
        _legendCardData = legendCardData;
        m_artifactId = 78800025;
        // Below the required stronghold level only the lock label shows, with the needed level
        // filled into its text. m_unlockRoot is hidden and RefreshUI is not run.
        if (!HeroArtifactManager.Instance.IsStrongHoldLevel())
        {
            int needLvl = HeroArtifactManager.Instance.GetStrongHoldLevel();
            m_weaponLockLbl.text = Utils.XLAT("hero_weapon_unlock_requirement", 0, needLvl);
            NGUITools.SetActive(m_weaponLockLbl.gameObject, true);
            NGUITools.SetActive(m_unlockRoot, false);
        }
        else
        {
            NGUITools.SetActive(m_unlockRoot, true);
            NGUITools.SetActive(m_weaponLockLbl.gameObject, false);
            RefreshUI();
        }
    }

    private void ClearData()
    {
        _legendCardData = null;
    }

    private void RefreshUI()
    {
        // Order matters here. The level preview runs first and places m_benefitRoot. Then the
        // equipment view and benefits are filled for the equipped artifact, and last every preview
        // view is told which item is selected.
        if (_legendCardData == null)
        {
            return;
        }

        // A hero with no artifact shows only the empty-weapon node.
        if (_legendCardData.ArtifactInfo == null)
        {
            NGUITools.SetActive(m_noWeaponRoot.gameObject, true);
            NGUITools.SetActive(m_weaponRoot.gameObject, false);
            return;
        }

        NGUITools.SetActive(m_noWeaponRoot.gameObject, false);
        NGUITools.SetActive(m_weaponRoot.gameObject, true);
        RefreshLevelPreview();

        ItemStaticInfo itemInfo = ConfigManager.inst.DB_Items.GetItem(_legendCardData.ArtifactInfo.itemInternalId);
        RefreshEquipment(itemInfo, _legendCardData.ArtifactInfo);

        //refresh artifact benefits
        UpdateHeroBaseBenefit(_legendCardData.ArtifactInfo.internalId);

        // itemInfo is the equipped artifact's item, so the preview view with the same item id
        // shows as selected.
        m_lvlPreviewItemList.ForEach(e => e.SetSelected(itemInfo.internalId));
    }
    /// <summary>
    /// Fills the base benefit table for one artifact row, either the equipped one or one picked in
    /// the preview strip. The text uses the active colour only when artifactId_ equals the equipped
    /// artifact's internalId.
    /// </summary>
    private void UpdateHeroBaseBenefit(long artifactId_)
    {
        HeroBookBenefitItem baseBenefitItem = null;
        ParliamentHeroArtifactInfo artifactInfo = ConfigManager.inst.DB_ParliamentHeroArtifact.GetData(artifactId_);
        // An unknown id hides the table. An artifact with no benefits also hides it, just below.
        if (artifactInfo == null)
        {
            NGUITools.SetActive(_heroBaseBenefitTable.gameObject, false);
            return;
        }
        List<Benefits.BenefitValuePair> benefits = artifactInfo.benefits.GetBenefitsPairs();
        NGUITools.SetActive(_heroBaseBenefitTable.gameObject, benefits.Count > 0);
        if (benefits.Count > 0)
        {
            // The loop indexes _itemBaseBenefitList up to benefits.Count - 1, so the pool must
            // leave at least that many rows in it.
            _heroBaseBenefitPool.GetSpawnCount(benefits.Count,ref _itemBaseBenefitList);
            for (int i = 0; i < benefits.Count; i++)
            {
                // No prefix is passed, so each row reads "name value".
                baseBenefitItem = CreateBenefitItem(_itemBaseBenefitList[i], null, (long)benefits[i].internalID, benefits[i].value);
                if (artifactId_ == _legendCardData.ArtifactInfo.internalId)
                {
                    baseBenefitItem.SetTextColor(_benefitActiveColor);
                }
                else
                {
                    baseBenefitItem.SetTextColor(_benefitInactiveColor);
                }
            }
            // Only the last filled row loses its separator line. For example, with 3 benefits, row
            // index 2 has no line.
            if (baseBenefitItem != null)
            {
                baseBenefitItem.SetLineEnabled(false);
            }
            m_benefitScrollView.ResetPosition();
            _heroBaseBenefitTable.Reposition();
        }
    }
    /// <summary>
    /// Builds the preview strip and returns the item of the row that is the equipped artifact, or
    /// null when there is none. It also moves m_benefitRoot vertically, keeping x and z. It goes to
    /// m_benifitRootDownY's y when the strip is shown and to m_benifitRootUpY's y when the strip is
    /// hidden.
    /// </summary>
    private ItemStaticInfo RefreshLevelPreview() {

        if (_legendCardData.ArtifactInfo == null) {
            NGUITools.SetActive(m_lvlPreviewGrid.gameObject, false);
            NGUITools.SetActive(m_lvlPreviewRoot.gameObject, false);
            m_benefitRoot.transform.localPosition = new Vector3(m_benefitRoot.transform.localPosition.x, m_benifitRootUpY.localPosition.y, m_benefitRoot.transform.localPosition.z);
			return null;
        }
        m_lvlPreviewInfos = ConfigManager.inst.DB_ParliamentHeroArtifact.GetArtifactInfoList(_legendCardData.ArtifactInfo.internalId);
        // Rows below quality 3 are dropped. For example, rows of quality 2, 3 and 4 leave two
        // rows, so the strip is shown.
        m_lvlPreviewInfos = m_lvlPreviewInfos.FindAll(e=>e.quality>=3);
        if (m_lvlPreviewInfos != null && m_lvlPreviewInfos.Count > 0)
        {
            ParliamentHeroInfo parliamentHeroInfo = ConfigManager.inst.DB_ParliamentHero.Get(_legendCardData.LegendId);
            // The hint text depends on whether the hero's config has spine animations.
            if (parliamentHeroInfo.IsThereSpineAnimations()) {
                m_hint_txt.text = Utils.XLAT("hero_weapon_effect");
            } else {
                m_hint_txt.text = Utils.XLAT("hero_weapon_special_detail");
            }

            // With only one row the strip is hidden and the benefit block moves up into the freed
            // space.
            if ( m_lvlPreviewInfos.Count > 1) {
                NGUITools.SetActive(m_lvlPreviewGrid.gameObject, true);
                NGUITools.SetActive(m_lvlPreviewRoot.gameObject, true);
                m_benefitRoot.transform.localPosition = new Vector3(m_benefitRoot.transform.localPosition.x, m_benifitRootDownY.localPosition.y, m_benefitRoot.transform.localPosition.z);
            } else {
                NGUITools.SetActive(m_lvlPreviewGrid.gameObject, false);
                NGUITools.SetActive(m_lvlPreviewRoot.gameObject, false);
                m_benefitRoot.transform.localPosition = new Vector3(m_benefitRoot.transform.localPosition.x, m_benifitRootUpY.localPosition.y, m_benefitRoot.transform.localPosition.z);
			}
            // The loop below indexes m_lvlPreviewItemList for each row, so the pool must leave at
            // least m_lvlPreviewInfos.Count views in it.
            m_lvlPreviewPool.GetSpawnCount<EquipmentUnitItemView>(m_lvlPreviewInfos.Count,ref m_lvlPreviewItemList);
            ItemStaticInfo selectItem = null;
            EquipmentUnitItemView selectedView = null;
            for (int i = 0; i < m_lvlPreviewInfos.Count; i++)
            {
                ItemStaticInfo itemStaticInfo = ConfigManager.inst.DB_Items.GetItem(m_lvlPreviewInfos[i].itemInternalId);
                // The equipped artifact's row gets the hero_weapon_quality label and is remembered
                // for focusing. Other rows get no label, and every row reports clicks to
                // OnPreviewItemClicked.
                if (m_lvlPreviewInfos[i].internalId == _legendCardData.ArtifactInfo.internalId)
                {
                    selectedView = m_lvlPreviewItemList[i];
                    selectItem = itemStaticInfo;
                    m_lvlPreviewItemList[i].SetData(m_lvlPreviewInfos[i], itemStaticInfo, 0, Utils.XLAT("hero_weapon_quality"), null, OnPreviewItemClicked);
                }
                else
                {
                    m_lvlPreviewItemList[i].SetData(m_lvlPreviewInfos[i], itemStaticInfo, 0, null, null, OnPreviewItemClicked);
                }
            }
            // Count is above zero here, so Last() has an element. That final view has its extra
            // object hidden.
            m_lvlPreviewItemList.Last().SetExtraObjVisible(false);
            // The grid is laid out before the scroll view resets and focuses, so the selected view
            // is centred at its final position.
            m_lvlPreviewGrid.Reposition();
            m_lvlPreviewScrollView.ResetPosition();
            if (null != selectedView) {
                Utils.FocusOnChildCenter(m_lvlPreviewScrollView, selectedView.transform);
            }
            return selectItem;
        }
        else
        {
            NGUITools.SetActive(m_lvlPreviewGrid.gameObject, false);
            NGUITools.SetActive(m_lvlPreviewRoot.gameObject, false);
            m_benefitRoot.transform.localPosition = new Vector3(m_benefitRoot.transform.localPosition.x, m_benifitRootUpY.localPosition.y, m_benefitRoot.transform.localPosition.z);
		}
        return null;
    }

    /// <summary>
    /// Callback from each preview view. It marks the clicked item as selected in every view, then
    /// takes the first preview row with that item id. On a match, the benefits, equipment view and
    /// portrait switch to that row, and _legendCardData stays the equipped card.
    /// </summary>
    private void OnPreviewItemClicked(ItemStaticInfo itemInfo_, long amount_, bool selected_)
    {
        m_lvlPreviewItemList.ForEach(e => e.SetSelected(itemInfo_.internalId));
        ParliamentHeroArtifactInfo info = m_lvlPreviewInfos.Find(e => e.itemInternalId == itemInfo_.internalId);
        if (info != null)
        {
            UpdateHeroBaseBenefit(info.internalId);
            RefreshEquipment(itemInfo_, info);
            GetLogicHandler().ShowPortraitView(_legendCardData, info.quality);
        }
    }
    /// <summary>
    /// Ignores events for other heroes. For this hero it reruns SetData, so the lock state and the
    /// whole panel are rebuilt from the new card.
    /// </summary>
    private void OnEquipmentChanged(DB.LegendCardData legendCardData, ParliamentHeroArtifactInfo preArtifactInfo, ParliamentHeroArtifactInfo parliamentHeroArtifactInfo, EquipmentLordDataVO.HandleState handleState)
    {
        if (_legendCardData.LegendId != legendCardData.LegendId)
        {
            return;
        }
        SetData(legendCardData);
    }
    /// <summary>
    /// Needs both the item and the artifact row. If either is missing, the equipment view keeps its
    /// previous content.
    /// </summary>
    private void RefreshEquipment(ItemStaticInfo itemInfo_, ParliamentHeroArtifactInfo artifactInfo)
    {
        if (itemInfo_ == null)
        {
            return;
        }
        if (artifactInfo == null)
        {
            return;
        }
        m_equipment.SetData(artifactInfo, itemInfo_, 0, null, artifactInfo.SubscriptImage, null);
    }

    #region create Benefit nguiobject

    /// <summary>
    /// Formats one benefit line from the property table. An unknown benefitId gives the name
    /// "unknow" and the raw float through ToString. A null prefix gives "name value", and a prefix
    /// gives "prefix name value".
    /// </summary>
    private HeroBookBenefitItem CreateBenefitItem(HeroBookBenefitItem item, string prefix, long benefitId, float value)
    {
        PropertyDefinition propertyDefinition = ConfigManager.inst.DB_Properties[benefitId];
		string name = propertyDefinition != null ? propertyDefinition.Name : "unknow";
        string valueStr = propertyDefinition != null ? propertyDefinition.ConvertToDisplayString(value, false,true) : value.ToString();
        if (string.IsNullOrEmpty(prefix))
        {
            item.SetData(string.Format("{0} {1}", name, valueStr));
        }
        else
        {
            item.SetData(string.Format("{0} {1} {2}", prefix, name, valueStr));
        }
        return item;
    }
    /// <summary>
    /// Sets free text on a row in white, with no property lookup.
    /// </summary>
    protected HeroBookBenefitItem CreateBenefitItem(HeroBookBenefitItem item, string content)
    {
        item.SetData(content);
        item.SetTextColor(ColorConstant.White);
        return item;
    }
    #endregion
}
