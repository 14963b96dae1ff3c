/// <summary>
/// 本机玩家：登录令牌里的uid，以及他的金币。
/// </summary>
public class HostPlayer
{
	/// <summary>
	/// Set only through SetUid; it reads 0 until SetUid is called.
	/// </summary>
	long _uid;

	public long uid
	{
		get { return _uid; }
	}

	public void SetUid(long uid)
	{
		_uid = uid;
	}

	public long Currency
	{
		get
		{
			DB.UserData userData = PlayerData.inst.userData;
			// Reads the live user data on each call; before that data exists, the gold reads 0.
			return userData != null ? userData.currency.gold : 0;
		}
	}

	public long VIPPoints
	{
		get
		{
			DB.UserData userData = PlayerData.inst.userData;
			return userData != null ? userData.vipPoints : 0;
		}
	}

	/// <summary>
	/// VIP点数够得上的最高等级；一级也够不上时为null。
	/// </summary>
	public VIP_Level_Info VIPLevelInfo
	{
		get { return ConfigManager.inst.DB_VIP_Level.GetLevelInfoByPoints(VIPPoints); }
	}

	public int VIPLevel
	{
		get
		{
			VIP_Level_Info info = VIPLevelInfo;
			// A null level info reads as level 0.
			return info != null ? info.Level : 0;
		}
	}
}
