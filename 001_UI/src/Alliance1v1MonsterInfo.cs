/// <summary>
/// Config row for one 1v1 monster, holding its score, reward, unit and timing values. The name and
/// description are localized through Utils.XLAT, and ImagePath is rebuilt from icon on each read.
/// Type sets the tier: 1 is normal low, 2 is elite low, and both count as IsLow. Types 3 and 4 are
/// medium and 5 is high. Any other type matches none of the flags.
/// </summary>
public class Alliance1v1MonsterInfo
{
	public long internalId;

	[Config(Name = "id")] public string id;
	[Config(Name = "name")] public string name;
	[Config(Name = "description")] public string description;
	[Config(Name = "type")] public long type;
	[Config(Name = "model")] public string model;
	[Config(Name = "icon")] public string icon;
	[Config (Name = "monster_score")] public long monster_score;
	[Config (Name = "duel_coin")] public long duel_coin;
	[Config (Name = "maxround")] public long maxround;
	[Config (Name = "unit_id_1")] public string unitId1;
	[Config (Name = "unit_value_1")] public long unitValue1;
	[Config (Name = "monster_reward_buff")] public long monster_reward_buff;
	[Config (Name = "buff_time")] public long buff_time;
	[Config (Name = "size")] public long size;

	[Config(Name = "kill_monster_add_num")] public long kill_monster_add_num;
	[Config(Name = "exist_time")] public long exist_time;
	[Config(Name = "refresh_interval_time")] public long refresh_interval_time;

	public string LocName
	{
		get
		{
			return Utils.XLAT(name);
		}
	}

	public string LocDescription
	{
		get
		{
			return Utils.XLAT(description);
		}
	}

	public string ImagePath
	{
		get
		{
			return "Texture/Monster/" + icon;
		}
	}

	public bool IsLow{
		get{ return type == 1 || type == 2; }
	}

	public bool IsNormalLow{
		get{ return type == 1; }
	}

	public bool IsEliteLow{
		get{ return type == 2; }
	}

	public bool IsMedium{
		get{ return type == 3 || type == 4; }
	}

	public bool IsHigh{
		get{ return type == 5; }
	}
}
