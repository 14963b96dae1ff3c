/*
 * SetData fills the icon, name and count from one item's config. A null item leaves the tile as it
 * was. The count is shown with thousands formatting.
 */
using UnityEngine;

/// <summary>
/// 礼包内容里的一个道具：图标、名字与数量。
/// </summary>
public class IAPStoreContentRenderer : MonoBehaviour
{
    public UITexture icon;
    public UILabel nameLabel;
    public UILabel countLabel;

    public void SetData(ItemStaticInfo itemInfo, long count)
    {
        if (itemInfo == null)
            return;
        BuilderFactory.Instance.HandyBuild(icon, itemInfo.ImagePath, null, true, true, string.Empty);
        nameLabel.text = itemInfo.LocName;
        countLabel.text = Utils.FormatThousands(count.ToString());
    }
}
