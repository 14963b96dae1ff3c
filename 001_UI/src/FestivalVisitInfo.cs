/// <summary>
/// One event NPC that players visit on the kingdom map (festival_visit): the visits a day, the hero spirit one
/// costs, the special item it gives (special_item_group: a special_item_drop_group row; special_item_reward_value:
/// how many) and up to five more rewards shown by image and name.
/// </summary>
public class FestivalVisitInfo : BaseInfo
{
    [Config(Name = "daily_times")]
    public long dailyTimes;
    [Config(Name = "cost_energy")]
    public long costEnergy;
    [Config(Name = "special_item_group")]
    public long specialItemGroupInternalId;
    [Config(Name = "special_item_reward_value")]
    public long specialItemRewardValue;
    [Config(Name = "reward_display_image_1")]
    public string reward_display_image_1;
    [Config(Name = "reward_display_image_2")]
    public string reward_display_image_2;
    [Config(Name = "reward_display_image_3")]
    public string reward_display_image_3;
    [Config(Name = "reward_display_image_4")]
    public string reward_display_image_4;
    [Config(Name = "reward_display_image_5")]
    public string reward_display_image_5;
    [Config(Name = "reward_display_name_1")]
    public string reward_display_name_1;
    [Config(Name = "reward_display_name_2")]
    public string reward_display_name_2;
    [Config(Name = "reward_display_name_3")]
    public string reward_display_name_3;
    [Config(Name = "reward_display_name_4")]
    public string reward_display_name_4;
    [Config(Name = "reward_display_name_5")]
    public string reward_display_name_5;

    /// <summary>The icon of shown reward i (1 to 5).</summary>
    public string GetRewardDisplayImage(int i)
    {
        string[] images = { reward_display_image_1, reward_display_image_2, reward_display_image_3, reward_display_image_4, reward_display_image_5 };
        return "Texture/ItemIcons/" + images[i - 1];
    }

    /// <summary>The name of shown reward i (1 to 5).</summary>
    public string GetRewardDisplayName(int i)
    {
        string[] names = { reward_display_name_1, reward_display_name_2, reward_display_name_3, reward_display_name_4, reward_display_name_5 };
        return Utils.XLAT(names[i - 1]);
    }
}
