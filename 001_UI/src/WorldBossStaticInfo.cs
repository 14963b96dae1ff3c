/// <summary>
/// One row of the world boss table (world_boss): its kind (type, e.g. "vampire") and its name term.
/// </summary>
public class WorldBossStaticInfo : BaseInfo
{
    [Config(Name = "type")]
    public string Type;
    [Config(Name = "loc_name_id")]
    public string LocNameId;
    [Config(Name = "loc_description_id")]
    public string LocDescId;
    [Config(Name = "image")]
    public string Image;
    /// <summary>
    /// Four display slots follow, each a name paired with the image of the same number.
    /// </summary>
    [Config(Name = "display_item_name_1")]
    public string DisplayItemName_1;
    [Config(Name = "display_item_image_1")]
    public string DisplayItemImage_1;
    [Config(Name = "display_item_name_2")]
    public string DisplayItemName_2;
    [Config(Name = "display_item_image_2")]
    public string DisplayItemImage_2;
    [Config(Name = "display_item_name_3")]
    public string DisplayItemName_3;
    [Config(Name = "display_item_image_3")]
    public string DisplayItemImage_3;
    [Config(Name = "display_item_name_4")]
    public string DisplayItemName_4;
    [Config(Name = "display_item_image_4")]
    public string DisplayItemImage_4;

    /// <summary>
    /// Translated through Utils.XLAT at each read, with the name term as key.
    /// </summary>
    public string LocalName
    {
        get { return Utils.XLAT(LocNameId); }
    }

    public string LocalDesc
    {
        get { return Utils.XLAT(LocDescId); }
    }

    /// <summary>
    /// Image holds only a file name, and the folder is added here: "x" gives "Texture/WorldBoss/x".
    /// </summary>
    public string ImagePath
    {
        get { return "Texture/WorldBoss/" + Image; }
    }
}
