/// <summary>
/// Shows an item's icon, quality frame and count, and forwards input to item tooltips. The id
/// overload looks up the static item info and delegates to the info overload, which keeps it for
/// the handlers: click shows a tip, press starts a delayed one and release stops it. Before any
/// SetData, the handlers do nothing.
/// </summary>
public class SimpleItemIcon : UnityEngine.MonoBehaviour
{
    #region Components
    public UITexture Icon;
    public UITexture Frame;
    public UILabel Count;
    #endregion

    #region Private Members
    private ItemStaticInfo _itemInfo;
    #endregion

    #region Public Members
    public void SetData(long itemID, long count)
    {
        ItemStaticInfo info = ConfigManager.inst.DB_Items.GetItem(itemID);
        SetData(info, count);
    }

    public void SetData(ItemStaticInfo itemInfo, long count)
    {
        _itemInfo = itemInfo;
        BuilderFactory.Instance.HandyBuild(Icon, itemInfo.ImagePath, null);
        BuilderFactory.Instance.HandyBuild(Frame, itemInfo.QualityImagePath, null);
        Count.text = count.ToString();
    }

    public void OnItemClick()
    {
        if (_itemInfo != null)
        {
            Utils.ShowItemTip(_itemInfo.internalId, transform, 0, 0, 0);
        }
    }

    public void OnItemPress()
    {
        if (_itemInfo != null)
        {
            Utils.DelayShowTip(_itemInfo.internalId, transform, 0, 0, 0);
        }
    }

    public void OnItemRelease()
    {
        if (_itemInfo != null)
        {
            Utils.StopShowItemTip();
        }
    }
    #endregion
}
