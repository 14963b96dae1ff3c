using System;
using UnityEngine;

/// <summary>
/// An item's icon: FeedData with an IconData shows its picture and its lines of text (labels, in
/// order); unless StopAutoFillName is called, an item id in the data also names the item.
/// Touches go to the click, press and release delegates.
/// </summary>
public class Icon : ComponentRenderBase
{
    public const string DEFAULT_BACKGROUND_PATH = "Texture/ItemIcons/item_bg_default";

    public UITexture TexIcon;
    public UITexture TexFrame;
    public UITexture iconBackground;
    public UILabel LabelName;
    public UILabel[] labels = new UILabel[0];
    public Transform mBorder;

    public Action<Icon> OnIconClickDelegate;
    public Action<Icon> OnIconPressDelegate;
    public Action<Icon> OnIconRelaseDelegate;

    private bool _autoFillName = true;

    public void StopAutoFillName()
    {
        _autoFillName = false;
    }

    public override void Init()
    {
        var iconData = data as IconData;
        if (iconData == null)
            return;
        if (!string.IsNullOrEmpty(iconData.image))
            BuilderFactory.Instance.HandyBuild(TexIcon, iconData.image);
        for (int i = 0; i < labels.Length; i++)
        {
            if (labels[i] != null)
                labels[i].text = iconData.contents != null && i < iconData.contents.Length ? iconData.contents[i] : string.Empty;
        }
        if (_autoFillName && LabelName != null && iconData.Data is long)
        {
            var item = ConfigManager.inst.DB_Items.GetItem((long)iconData.Data);
            if (item != null)
                LabelName.text = item.LocName;
        }
    }

    public void SetData(string image, params string[] contents)
    {
        FeedData(new IconData(image, contents));
    }

    /// <summary>
    /// Text only: the lines, with no picture.
    /// </summary>
    public void SetData(string[] contents)
    {
        FeedData(new IconData(null, contents));
    }

    /// <summary>
    /// A player's portrait: the player's own picture (customIcon) where set, else the portrait
    /// image, framed by the lord title; then the lines.
    /// </summary>
    public void SetData(string image, string customIcon, long lordTitleId, string[] contents)
    {
        FeedData(new IconData(null, contents));
        CustomIconLoader.Instance.requestCustomIcon(TexIcon, image, customIcon);
        LordTitlePayload.Instance.ApplyUserAvator(TexIcon, lordTitleId);
    }

    public void LoadDefaultBackgroud()
    {
        BuilderFactory.Instance.HandyBuild(TexFrame, DEFAULT_BACKGROUND_PATH);
    }

    void OnClick()
    {
        if (OnIconClickDelegate != null)
            OnIconClickDelegate(this);
    }

    void OnPress(bool pressed)
    {
        var handler = pressed ? OnIconPressDelegate : OnIconRelaseDelegate;
        if (handler != null)
            handler(this);
    }

    public override void Dispose()
    {
        OnIconClickDelegate = null;
        OnIconPressDelegate = null;
        OnIconRelaseDelegate = null;
    }
}
