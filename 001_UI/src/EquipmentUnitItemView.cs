/*
 * Shows one item entry with an optional caption and optional extra texture, and on click passes
 * the stored item to a callback supplied by the caller and can open an item tip for the stored
 * artifact. SetData must run before any click so the item, callback and artifact are in place.
 * Clicks do nothing unless isOnClicked is true.
 */
using System;
using UnityEngine;

public class EquipmentUnitItemView : MonoBehaviour
{
    public bool isOnClicked;

    [SerializeField]
    private ItemStaticInfoComponent m_itemView;

    [SerializeField]
    private UILabel m_extraNameLbl;

    [SerializeField]
    private UITexture m_extraTex;

    [SerializeField]
    private GameObject m_extraObj;

    private Action<ItemStaticInfo, long, bool> m_onClickItem;

    private ParliamentHeroArtifactInfo _artifactInfo;

    private ItemStaticInfo ItemInfo
    {
        get;
        set;
    }

    public bool isShowItemTip = true;

    public void SetData(ParliamentHeroArtifactInfo artifactInfo, ItemStaticInfo itemStaticInfo, long amount = 0L, string extraDesc_ = null, string texPath_ = null, Action<ItemStaticInfo, long, bool> onClickItem = null)
    {
        ItemInfo = itemStaticInfo;
        m_onClickItem = onClickItem;
        _artifactInfo = artifactInfo;
        if (m_extraNameLbl)
        {
            // The caption is hidden when extraDesc_ is null or empty, but its text is still
            // assigned either way.
            NGUITools.SetActive(m_extraNameLbl.gameObject, !string.IsNullOrEmpty(extraDesc_));
            m_extraNameLbl.text = extraDesc_;
        }
        m_itemView.SetData(itemStaticInfo, amount, null);
        if (m_extraTex)
        {
            NGUITools.SetActive(m_extraTex.gameObject, !string.IsNullOrEmpty(texPath_));
        }
        // The texture is built only when a path is given; with no path it is just hidden and keeps
        // whatever image it last held.
        if (null != m_extraTex && !string.IsNullOrEmpty(texPath_))
        {
            BuilderFactory.Instance.HandyBuild(m_extraTex, texPath_, null, true, false, string.Empty);
        }
    }

    public void SetExtraObjVisible(bool v_)
    {
        NGUITools.SetActive(m_extraObj, v_);
    }

    public void SetSelected(long itemId)
    {
        m_itemView.SetSelected(itemId);
    }

    protected virtual void OnClick()
    {
        if (isOnClicked)
        {
            if (m_onClickItem != null)
            {
                // The callback always gets an amount of 0 and a flag of true, whatever amount was
                // passed to SetData.
                m_onClickItem(ItemInfo, 0L, true);
            }
            if (isShowItemTip)
            {
                Utils.ShowItemTip(_artifactInfo, base.transform);
            }
        }
    }
}
