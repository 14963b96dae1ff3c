/// <summary>One row of lookup: the sprite (image) that stands for a thing ("food", "wood"...).</summary>
public class LookupInfo : BaseInfo
{
	[Config(Name = "image")]
	public string image;
}
