/*
 * Displays one reward entry: a label with an amount or name, plus an icon drawn by one of three
 * widget kinds (a UISprite, a UI2DSprite or a UITexture). Each SetData overload picks the widget
 * kind from the reward type unless one is already set, hides the other two widgets and resolves an
 * image path from the item table or a fixed per-type name. It then either sets the sprite name or
 * has BuilderFactory load the image. The stored item id feeds the quality background and the press
 * and click tips.
 */
using UnityEngine;

public class RewardNormalItem : MonoBehaviour
{

    public enum RewardType
    {
        none = 0,
        food = 1,
        wood = 2,
        ore = 3,
        silver = 4,
        gold = 5,
        lord_exp = 6,
        dragon_exp = 7,
        alliance_fund = 8,
        alliance_exp = 9,
        alliance_donation = 10,
        honor = 11,
        item = 12,
    }

    public enum DisplayTypeEum
    {
        None = 0,
        UISprite = 1,
        UI2DSprite = 2,
        UITexture = 3,
    }

    public UILabel rewardName;

    public UITexture itemIcon;

    public UI2DSprite ui2dSprite;

    public UISprite resourceIcon;

    public UITexture background;

    /// <summary>
    /// Once this is not None, SetDisplaytype leaves it alone, so a reused entry keeps its first
    /// widget kind until SetDisplayType changes it.
    /// </summary>
    public DisplayTypeEum DisplayType;

    public RewardType rewardType;

    /// <summary>
    /// When set, Start loads the icon for the serialized rewardType without any SetData call.
    /// </summary>
    public bool autoLoad;
    /// <summary>
    /// Item id for the tips and the quality background; GetImagePath overwrites it on every call.
    /// </summary>
    private long itemID;

    void Start()
    {
        if (autoLoad)
            AutoLoad();
    }

    void AutoLoad()
    {
        string path = GetImagePath(rewardType, 0);
        UIWidget u = GetUIWidget();
        if (u is UISprite)
        {
            resourceIcon.spriteName = path;
        }
        else if (u != null)
        {
            BuilderFactory.Instance.HandyBuild(u, path, null);
        }
    }

    public void SetDisplayType(DisplayTypeEum DisplayType)
    {
        this.DisplayType = DisplayType;
    }

    public void SetData(long count, RewardType type = RewardType.none)
    {
        rewardName.text = count.ToString();
        if (type != RewardType.none)
            rewardType = type;
        // Passing none still sets a widget kind, which falls to UITexture through the default
        // case.
        SetDisplaytype(type);
        HideOther();
        // With autoLoad on, loading is left to Start; only the manual mode loads the icon here.
        if (!autoLoad)
        {
            AutoLoad();
        }
    }

    public void SetData(RewardType type, string name, string path, long itemId)
    {
        this.itemID = itemId;
        SetData(type, name, path);
    }

    public void SetData(RewardType type, string name, string path = "")
    {
        SetDisplaytype(type);
        rewardName.text = name;
        HideOther();
        UIWidget u = GetUIWidget();
        // An empty path falls back to the per-type icon. GetImagePath is called with item id 0
        // there, which also sets itemID to 0.
        if (string.IsNullOrEmpty(path))
        {
            path = GetImagePath(type, 0);
        }
        if (u is UISprite)
        {
            resourceIcon.spriteName = path;
        }
        else if (u != null)
        {
            BuilderFactory.Instance.HandyBuild(u, path, null);
        }
        SetItemQuality();
    }

    public void SetData(RewardType type, int count, long item_id = 0)
    {
        SetDisplaytype(type);
        HideOther();
        // A non-positive count shows the item's localized name instead of an amount, and leaves
        // the label unchanged when the item is unknown.
        if (count <= 0)
        {
            var item = ConfigManager.inst.DB_Items.GetItem(item_id);
            if (item != null)
            {
                rewardName.text = item.LocName;
            }
        }
        else
        {
            // Items read as x plus the count, e.g. x5; rewards without an item id are
            // thousands-formatted.
            rewardName.text = item_id > 0 ? "x" + count.ToString() : string.Empty + Utils.FormatThousands(count.ToString());
        }
        string path = GetImagePath(type, item_id);
        UIWidget u = GetUIWidget();
        if (u is UISprite)
        {
            resourceIcon.spriteName = path;
        }
        else if (u != null)
        {
            BuilderFactory.Instance.HandyBuild(u, path, null);
        }
        SetItemQuality();
    }

    private void SetItemQuality()
    {
        // Only a nonzero item id gets a quality background, and only when a background texture is
        // assigned.
        if (null != background && itemID != 0)
        {
            Utils.SetItemBackground(background, itemID);
        }        
    }

    void SetDisplaytype(RewardType type)
    {
        // Food through lord_exp use UISprite. Dragon and alliance experience, alliance_fund and
        // honor use UI2DSprite. Item, alliance_donation and none fall to UITexture.
        if (DisplayType == DisplayTypeEum.None)
        {
            switch (type)
            {
                case RewardType.food:
                case RewardType.wood:
                case RewardType.ore:
                case RewardType.silver:
                case RewardType.gold:
                case RewardType.lord_exp:
                    DisplayType = DisplayTypeEum.UISprite;
                    break;
                case RewardType.dragon_exp:
                case RewardType.alliance_exp:
                case RewardType.honor:
                case RewardType.alliance_fund:
                    DisplayType = DisplayTypeEum.UI2DSprite;
                    break;
                default:
                    DisplayType = DisplayTypeEum.UITexture;
                    break;
            }
        }
    }

    /// <summary>
    /// Releases the two loaded-image widgets through BuilderFactory; the UISprite is not released.
    /// </summary>
    public void Clear()
    {
        if (ui2dSprite != null)
        {
            BuilderFactory.Instance.Release(ui2dSprite);
        }
        if (itemIcon != null)
        {
            BuilderFactory.Instance.Release(itemIcon);
        }

    }

    /// <summary>
    /// A known item's ImagePath wins. Otherwise the type picks a sprite name or texture path, and
    /// dragon_exp, item and none return an empty string.
    /// </summary>
    string GetImagePath(RewardType type, long item_id = 0)
    {
        string image = string.Empty;
        itemID = item_id;
        if (item_id > 0)
        {
            ItemStaticInfo item = ConfigManager.inst.DB_Items.GetItem(item_id);
            if (item != null)
            {
                return item.ImagePath;
            }
        }
        switch (type)
        {
            case RewardType.food:
                image = "food_icon";
                break;
            case RewardType.wood:
                image = "wood_icon";
                break;
            case RewardType.ore:
                image = "ore_icon";
                break;
            case RewardType.silver:
                image = "silver_icon";
                break;
            case RewardType.gold:
                image = "icon_currency_premium";
                break;
            case RewardType.lord_exp:
                image = "xp_icon";
                break;
            case RewardType.alliance_exp:
                image = "Texture/Alliance/alliance_exp";
                break;
            case RewardType.alliance_fund:
                image = "Texture/Alliance/alliance_fund";
                break;
            case RewardType.honor:
                image = "Texture/Alliance/alliance_honor";
                break;
            case RewardType.dragon_exp:
                break;
            case RewardType.alliance_donation:
                image = "Texture/Alliance/alliance_donate";
                break;
        }
        return image;
    }
    /// <summary>
    /// 获取display control
    /// </summary>
    /// <returns></returns>
    UIWidget GetUIWidget()
    {
        // Returns null when DisplayType is None, and callers then load nothing.
        UIWidget u = null;
        switch (DisplayType)
        {
            case DisplayTypeEum.UI2DSprite:
                u = ui2dSprite;
                break;
            case DisplayTypeEum.UISprite:
                u = resourceIcon;
                break;
            case DisplayTypeEum.UITexture:
                u = itemIcon;
                break;
        }
        return u;
    }

    /// <summary>
    /// 根据显示类型隐藏另两种类型
    /// </summary>
    void HideOther()
    {
        // None leaves all three widgets as they are.
        switch (DisplayType)
        {
            case DisplayTypeEum.UI2DSprite:
                SetGO(ui2dSprite, true);
                SetGO(itemIcon);
                SetGO(resourceIcon);
                break;
            case DisplayTypeEum.UISprite:
                SetGO(ui2dSprite);
                SetGO(itemIcon);
                SetGO(resourceIcon, true);
                break;
            case DisplayTypeEum.UITexture:
                SetGO(ui2dSprite);
                SetGO(itemIcon, true);
                SetGO(resourceIcon);
                break;
        }
    }

    void SetGO(UIWidget widget, bool visable = false)
    {
        if (widget != null)
        {
            // Unassigned widgets are skipped, so a prefab may leave some of the three empty.
            NGUITools.SetActive(widget.gameObject, visable);
        }
    }

    #region HintItem

    public void OnClickHandler()
    {
        // The tip handlers read itemID and itemIcon, so they need an item id set and the texture
        // widget assigned.
        Utils.ShowItemTip(itemID, itemIcon.transform);
    }

    public void OnReleaseHandler()
    {
        Utils.StopShowItemTip();
    }

    public void OnPressHandler()
    {
        Utils.DelayShowTip(itemID, itemIcon.transform);
    }

    #endregion
}
