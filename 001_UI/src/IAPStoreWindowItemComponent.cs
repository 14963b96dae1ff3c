/*
 * Reward item slot. SetData shows the item's icon and quality frame, plus its name and count where
 * those labels exist. The click, press and release handlers open, delay or stop the tip for the
 * stored item.
 */
using UnityEngine;

public class IAPStoreWindowItemComponent : MonoBehaviour
{
    public UITexture TexIcon;
    public UITexture TexFrame;
    public UILabel LabelName;
    public UILabel LabelCount;

    ItemStaticInfo _itemInfo;

    #region

    public void SetData(ItemStaticInfo itemInfo, long count)
    {
        _itemInfo = itemInfo;
        // The name and count labels are optional, while the icon and frame are always built.
        // itemInfo must not be null.
        if (LabelName != null)
        {
            LabelName.text = _itemInfo.LocName;
        }
        if (LabelCount != null)
        {
            LabelCount.text = count.ToString();
        }
        BuilderFactory.Instance.HandyBuild(TexIcon, _itemInfo.ImagePath, null, true, true);
        BuilderFactory.Instance.HandyBuild(TexFrame, _itemInfo.QualityImagePath, null, true, true);
    }

    #endregion

    public void OnItemClick()
    {
        Utils.ShowItemTip(_itemInfo.internalId, transform);
    }

    public void OnItemPress()
    {
        Utils.DelayShowTip(_itemInfo.internalId, transform);
    }

    public void OnItemRelease()
    {
        Utils.StopShowItemTip();
    }
}
