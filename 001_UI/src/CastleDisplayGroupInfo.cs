/// <summary>
/// One row of castle_display_group: a stronghold appearance (its id is what the city's
/// "decoration" names), with its name and description terms and picture.
/// </summary>
public class CastleDisplayGroupInfo : BaseInfo
{
	[Config(Name = "loc_name")]
	public string Loc_Name;
	[Config(Name = "loc_description")]
	public string Loc_Description;
	[Config(Name = "image")]
	public string Image;
	[Config(Name = "is_visible")]
	public bool IsVisible = true;

	public string id
	{
		get { return ID; }
	}

	public string LocName
	{
		get { return Utils.XLAT(Loc_Name); }
	}

	public string LocDescription
	{
		get { return Utils.XLAT(Loc_Description); }
	}

	public string ImagePath
	{
		get { return "Texture/Decoration/" + Image; }
	}
}
