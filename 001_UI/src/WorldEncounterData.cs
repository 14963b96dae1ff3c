/// <summary>
/// 世界遭遇表（world_encount）的一行：怪物类型与展示的奖励。
/// </summary>
public class WorldEncounterData : BaseInfo
{
	[Config(Name = "type")]
	public string type;
	/// <summary>
	/// Five reward slots follow, each a display name paired with the image of the same number; slot
	/// n's name and image belong together.
	/// </summary>
	[Config(Name = "reward_display_name_1")]
	public string reward_display_name_1;
	[Config(Name = "reward_display_image_1")]
	public string reward_display_image_1;
	[Config(Name = "reward_display_name_2")]
	public string reward_display_name_2;
	[Config(Name = "reward_display_image_2")]
	public string reward_display_image_2;
	[Config(Name = "reward_display_name_3")]
	public string reward_display_name_3;
	[Config(Name = "reward_display_image_3")]
	public string reward_display_image_3;
	[Config(Name = "reward_display_name_4")]
	public string reward_display_name_4;
	[Config(Name = "reward_display_image_4")]
	public string reward_display_image_4;
	[Config(Name = "reward_display_name_5")]
	public string reward_display_name_5;
	[Config(Name = "reward_display_image_5")]
	public string reward_display_image_5;
}
