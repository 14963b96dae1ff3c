/// <summary>
/// 活动子表（activity_main_sub）的一行。
/// </summary>
public class ActivityMainSubInfo : BaseInfo
{
}
