/// <summary>
/// 奖励闪光特效的品质颜色。
/// </summary>
public enum EQUIPMENT_COLOR
{
	WHITE,
	PURPLE,
	ORANGE,
}
