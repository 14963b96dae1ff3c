/*
 * Pairs a vs kind (buildings or monsters) with a type id and works out what one row of the
 * alliance 1v1 comparison shows for it. Names and images come from the Alliance1v1 buildings or
 * monster config tables. Counts and scores come from ActivityManager's alliance1v1 match data, for
 * the left or right alliance that isLeft picks. Every getter branches on VsType the same way, so a
 * kind other than BUILDINGS or MONSTERS yields 0 or string.Empty. GetVsSpeed builds the live row
 * text from GetVsNumber and GetVsScore.
 */
using UnityEngine;

public class Alliance1v1AllianceVsData
{
	/// <summary>
	/// The type of vs.
	/// </summary>
	Alliance1v1ActivityData.MatchAllianceStatusBaseData.VsType _vsType;

	/// <summary>
	/// Gets or sets the type of the vs.
	/// </summary>
	/// <value>The type.</value>
	public Alliance1v1ActivityData.MatchAllianceStatusBaseData.VsType VsType 
	{
		get
		{
			return _vsType;
		}
		set
		{
			_vsType = value;
		}
	}

	/// <summary>
	/// Type id passed to the config table and to the per-type count and score lookups; its meaning
	/// depends on VsType.
	/// </summary>
	long _type;
	public long Type
	{
		get
		{
			return _type;
		}
		set
		{
			_type = value;
		}
	}

	/// <summary>
	/// Kinds other than BUILDINGS and MONSTERS give an empty name.
	/// </summary>
	public string GetVsName()
	{
		if (VsType == Alliance1v1ActivityData.MatchAllianceStatusBaseData.VsType.BUILDINGS)
			return ConfigManager.inst.DB_Alliance1v1Buildings.GetNameByType(_type);
		else if (VsType == Alliance1v1ActivityData.MatchAllianceStatusBaseData.VsType.MONSTERS)
			return ConfigManager.inst.DB_Alliance1v1Monster.GetNameByType(_type);
		return string.Empty;
	}

	public string GetVsImagePath()
	{
		if (VsType == Alliance1v1ActivityData.MatchAllianceStatusBaseData.VsType.BUILDINGS)
			return ConfigManager.inst.DB_Alliance1v1Buildings.GetImagePathByType(_type);
		else if (VsType == Alliance1v1ActivityData.MatchAllianceStatusBaseData.VsType.MONSTERS)
			return ConfigManager.inst.DB_Alliance1v1Monster.GetImagePathByType(_type);
		return string.Empty;
	}

	/// <summary>
	/// Reads the occupied-building count or the monster kill count of this type, for the alliance
	/// that GetMatchData returns for the given side.
	/// </summary>
	public long GetVsNumber(bool isLeft = true)
	{
		var alliance = ActivityManager.Instance.alliance1v1Data.GetMatchData(isLeft);
		if (VsType == Alliance1v1ActivityData.MatchAllianceStatusBaseData.VsType.BUILDINGS)
			return alliance.MatchStatusData.GetBuildingOccupyCountByType(_type);
		else if (VsType == Alliance1v1ActivityData.MatchAllianceStatusBaseData.VsType.MONSTERS)
		{
			return alliance.MatchStatusData.GetMonsterKillCountByType(_type);
		}
		return 0;
	}

	public long GetVsScore(bool isLeft = true)
	{
		var alliance = ActivityManager.Instance.alliance1v1Data.GetMatchData(isLeft);
		if (VsType == Alliance1v1ActivityData.MatchAllianceStatusBaseData.VsType.BUILDINGS)
			return alliance.MatchStatusData.GetBuildingScoreByType(_type);
		else if (VsType == Alliance1v1ActivityData.MatchAllianceStatusBaseData.VsType.MONSTERS)
		{
			return alliance.MatchStatusData.GetMonsterKillScoreByType(_type);
		}
		return 0;
	}

	public long GetFinalVsScore(bool isLeft = true)
	{
		var alliance = ActivityManager.Instance.alliance1v1Data.GetMatchData(isLeft);
		if (VsType == Alliance1v1ActivityData.MatchAllianceStatusBaseData.VsType.BUILDINGS)
			return alliance.MatchStatusData.GetFinalBuildingScoreByType(_type);
		else if (VsType == Alliance1v1ActivityData.MatchAllianceStatusBaseData.VsType.MONSTERS)
		{
			return alliance.MatchStatusData.GetMonsterKillScoreByType(_type);
		}
		return 0;
	}

	/// <summary>
	/// For buildings the score is shown as a per-second rate: count 3 and score 5 give "3 (+5/S)"
	/// on the left and "(+5/S) 3" on the right; monsters drop the "/S".
	/// </summary>
	public string GetVsSpeed(bool isLeft = true)
	{
		var speed = GetVsScore(isLeft);
		string vsStr = string.Empty;
		if (VsType == Alliance1v1ActivityData.MatchAllianceStatusBaseData.VsType.BUILDINGS)
			vsStr = string.Format(isLeft ? "{0} (+{1}/S)" : "(+{1}/S) {0}", GetVsNumber(isLeft), speed);
		else if (VsType == Alliance1v1ActivityData.MatchAllianceStatusBaseData.VsType.MONSTERS)
			vsStr = string.Format(isLeft ? "{0} (+{1})" : "(+{1}) {0}", GetVsNumber(isLeft), speed);
		return vsStr;
	}
}
