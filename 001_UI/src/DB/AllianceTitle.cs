namespace DB
{
	/// <summary>
	/// 联盟成员的职位（AllianceMemberData.title）：R4 = Vice，R5 = 盟主。
	/// </summary>
	public enum AllianceTitle
	{
		Vice = 4,
		Leader = 5,
		Owner = Leader,
	}
}
