using UnityEngine;

/// <summary>
/// One button of the ring that opens around a touched building or map tile: its icon (sprite of
/// an atlas), its title term, what a touch does, whether it is enabled (a disabled button shows
/// disableTip instead), an effect prefab shown on it, an optional count text and whether it shows
/// a red point.
/// </summary>
public class CityCircleBtnPara
{
    public AtlasType atlas;
    public string spriteName;
    public string titleKey;
    public EventDelegate ed;
    public bool enable;
    public string disableTip;
    public GameObject vfx;
    public string countText;
    public bool redPoint;
    public string tag;

    public CityCircleBtnPara(AtlasType atlas, string spriteName, string titleKey, EventDelegate ed, bool enable = true, string disableTip = null, GameObject vfx = null, string countText = null, bool redPoint = false, string tag = null)
    {
        this.atlas = atlas;
        this.spriteName = spriteName;
        this.titleKey = titleKey;
        this.ed = ed;
        this.enable = enable;
        this.disableTip = disableTip;
        this.vfx = vfx;
        this.countText = countText;
        this.redPoint = redPoint;
        this.tag = tag;
    }
}
