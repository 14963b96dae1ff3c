/*
 * Describes one property row from config: its id, translated name, icon path, display format and
 * priority. ConvertToDisplayString does the formatting that the other two display methods reuse.
 */
using System;

/// <summary>
/// 属性定义（properties表的一行）：名称、图标与数值的显示格式。
/// </summary>
public class PropertyDefinition
{
	public enum FormatType
	{
		Integer,
		Percent,
	}

	public long InternalID;
	[Config(Name = "id")]
	public string ID;
	[Config(Name = "name")]
	public string name;
	[Config(Name = "image")]
	public string image;
	[Config(Name = "format")]
	public FormatType Format;
	[Config(Name = "priority")]
	public int Priority;

	public string Name
	{
		get { return Utils.XLAT(name); }
	}

	public string ImagePath
	{
		get { return "Texture/Benefits/" + image; }
	}

	/// <summary>
	/// showSign: 正数前加"+"；showUnit: 百分比格式加"%"。百分比的数值以小数存储（0.05即5%）。
	/// </summary>
	public string ConvertToDisplayString(double value, bool showSign = false, bool showUnit = true)
	{
		// Percent values are stored as fractions: 0.0512 becomes 5.12, then "+5.12%" when showSign
		// and showUnit are both true.
		double shown = Format == FormatType.Percent ? value * 100 : value;
		// Invariant culture keeps '.' as the decimal mark in every locale. Rounding to two places
		// leaves no trailing zeros, so 3.0 prints "3".
		string text = Math.Round(shown, 2).ToString(System.Globalization.CultureInfo.InvariantCulture);
		// Only positive values get "+". Negatives already carry "-" from ToString, and zero gets
		// no sign.
		if (showSign && value > 0)
		{
			text = "+" + text;
		}
		if (showUnit && Format == FormatType.Percent)
		{
			text += "%";
		}
		return text;
	}

	public string ConvertToDisplayStringValue(double value, bool showSign = false)
	{
		return ConvertToDisplayString(value, showSign, true);
	}

	/// <summary>
	/// 不带正负号的显示值（调用方自己在前面加符号）。
	/// </summary>
	public string ConvertToDisplayStringWithoutPreString(double value, bool showSign, bool showUnit, bool positive)
	{
		// Formats the magnitude alone with no sign, so a Percent value of -0.05 gives "5%".
		return ConvertToDisplayString(System.Math.Abs(value), false, showUnit);
	}
}
