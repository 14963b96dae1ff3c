using System.Collections;
using DB;

/// <summary>
/// 本机玩家数据的快捷入口：uid来自hostPlayer，其余从DBManager的表里按uid取。
/// </summary>
public class PlayerData
{
	static PlayerData _inst;

	public static PlayerData inst
	{
		get
		{
			if (_inst == null)
			{
				_inst = new PlayerData();
			}
			return _inst;
		}
	}

	public HostPlayer hostPlayer = new HostPlayer();

	/// <summary>
	/// The player's country, from the login reply.
	/// </summary>
	public string Country;

	public ModeratorInfo moderatorInfo = new ModeratorInfo();

	public AllianceTechManager allianceTechManager = new AllianceTechManager();

	/// <summary>The alliance's rallies (loaded on demand).</summary>
	public AllianceWarManager allianceWarManager = new AllianceWarManager();

	/// <summary>The player's mail boxes.</summary>
	public MailController mail = new MailController();

	/// <summary>Whether the Merlin trials are open to the player (MerlinTrialsHelper's data).</summary>
	public bool MerlinTrialsOpen;

	/// <summary>The player's dragon knight; null until the player has one.</summary>
	public DragonKnightData dragonKnightData
	{
		get { return DBManager.inst.DB_DragonKnight.Get(uid); }
	}

	/// <summary>The player's dragon; null until the player has one.</summary>
	public DragonData dragonData
	{
		get { return DBManager.inst.DB_Dragon.Get(uid); }
	}

	public long uid
	{
		get { return hostPlayer.uid; }
	}

	public UserData userData
	{
		get { return DBManager.inst.DB_User.Get(uid); }
	}

	public CityData playerCityData
	{
		get { return DBManager.inst.DB_City.GetByUid(uid); }
	}

	/// <summary>
	/// 玩家自己的城市（建筑、等级、坐标），即CityManager。
	/// </summary>
	public CityManager CityData
	{
		get { return CityManager.inst; }
	}

	public long cityId
	{
		get
		{
			CityData city = playerCityData;
			return city != null ? city.cityId : 0;
		}
	}

	public long allianceId
	{
		get
		{
			UserData user = userData;
			return user != null ? user.allianceId : 0;
		}
	}

	/// <summary>
	/// 玩家的英雄（领主）：等级与穿戴的装备。
	/// </summary>
	public HeroData heroData
	{
		get { return DBManager.inst.DB_hero.Get(uid); }
	}

	public AllianceData allianceData
	{
		get { return allianceId != 0 ? DBManager.inst.DB_Alliance.Get(allianceId) : null; }
	}

	/// <summary>
	/// 联盟R4及以上（title >= 4）。
	/// </summary>
	public bool isAllianceR4Member
	{
		get
		{
			AllianceData alliance = allianceData;
			AllianceMemberData member = alliance != null ? alliance.GetSelfMemberData() : null;
			return member != null && member.title >= 4;
		}
	}

	/// <summary>
	/// 玩家当前在联盟1v1战场上（当前世界是1v1世界）。
	/// </summary>
	public bool IsInAlliance1v1
	{
		get
		{
			UserData user = userData;
			return user != null && MapUtils.IsAlliance1v1World(user.current_world_id);
		}
	}

	/// <summary>
	/// 登录应答的payload：uid（已由令牌设好时不改）与概率说明链接。
	/// </summary>
	public void InitData(Hashtable preload)
	{
		long payloadUid = 0;
		if (uid == 0 && DatabaseTools.UpdateData(preload, "uid", ref payloadUid))
		{
			hostPlayer.SetUid(payloadUid);
		}
		// 宝箱等的概率说明链接（ProbabilityManager，物品提示里显示）。
		if (preload != null && preload.ContainsKey("chance_urls"))
		{
			ProbabilityManager.Instance.Decode(preload["chance_urls"]);
		}
	}
}
