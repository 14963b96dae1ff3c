/// <summary>
/// One row of the alliance boss table (alliance_boss): the picture of the boss's stage.
/// </summary>
public class AllianceBossInfo : BaseInfo
{
    [Config(Name = "stage_image")]
    public string StageImage;

    public string StageImagePath
    {
        get { return "Texture/GUI_Textures/" + StageImage; }
    }
}
