/// <summary>
/// 物品提示里一行的种类（RichTipBase._Type）。
/// </summary>
public enum eRichTipType
{
	e_RT_Label,
	e_RT_ItemIconDesc,
	e_RT_TimeLabel,
	e_RT_HorCutOff,
}
