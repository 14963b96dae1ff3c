using UnityEngine;

/// <summary>
/// One requirement row (resource, queue, building, item) of a construction-style dialog: icon,
/// amount text, name, a met/unmet mark and a get-more / go-to button.
/// </summary>
public class ConstructionRequirementBtn : MonoBehaviour
{
    public UITexture mIcon;
    public UILabel mRequirementLabel;
    public UILabel mNameLabel;
    public UILabel mBtnLabel;
    public GameObject mGetMoreBtn;
    public GameObject mMetMark;
    public GameObject mUnmetMark;

    ShopStaticInfo _shopInfo;
    ItemStaticInfo _itemInfo;
    double _amount;
    double _need;

    public ShopStaticInfo ShopInfo { get { return _shopInfo; } }
    public ItemStaticInfo ItemInfo { get { return _itemInfo; } }
    public double Lack { get { return _need > _amount ? _need - _amount : 0; } }

    /// <summary>
    /// The button shows only where it can help (showButton) and the requirement is not met.
    /// </summary>
    public void SetDetails(string iconPath, string requirement, string name, bool met, bool showButton)
    {
        if (mIcon != null && !string.IsNullOrEmpty(iconPath))
        {
            BuilderFactory.Instance.HandyBuild(mIcon, iconPath);
        }
        if (mRequirementLabel != null)
        {
            mRequirementLabel.text = requirement;
            mRequirementLabel.color = met ? Color.white : Color.red;
        }
        if (mNameLabel != null)
        {
            mNameLabel.text = name;
        }
        if (mMetMark != null)
        {
            mMetMark.SetActive(met);
        }
        if (mUnmetMark != null)
        {
            mUnmetMark.SetActive(!met);
        }
        if (mGetMoreBtn != null)
        {
            mGetMoreBtn.SetActive(showButton && !met);
        }
    }

    public void SetLabel(string text)
    {
        if (mBtnLabel != null)
        {
            mBtnLabel.text = text;
        }
    }

    public void SetShopInfo(ShopStaticInfo shopInfo)
    {
        _shopInfo = shopInfo;
    }

    public void SetItemInfo(ItemStaticInfo itemInfo)
    {
        _itemInfo = itemInfo;
    }

    public void SetRequirement(double amount, double need)
    {
        _amount = amount;
        _need = need;
    }
}
