/*
 * Converts loose server values into typed fields. UpdateData looks up a key, TryConvert coerces
 * the value to the field's type, and the field is written only when the converted value differs.
 * The return value tells callers whether anything changed, and the Decode methods OR these results
 * together. CheckAndParseOrgData accepts either an already parsed object or a JSON string.
 */
using System;
using System.Collections;
using System.Globalization;

namespace DB
{
	/// <summary>
	/// 服务器数据解析：把Hashtable里的值按目标类型写入字段。
	/// UpdateData在值存在且可解析时写入，返回值是否有变化。
	/// </summary>
	public static class DatabaseTools
	{
		public static bool UpdateData<T>(Hashtable data, string key, ref T value)
		{
			if (data == null || key == null || !data.ContainsKey(key))
			{
				return false;
			}
			return UpdateData(data[key], ref value);
		}

		public static bool UpdateData<T>(object data, ref T value)
		{
			if (data == null)
			{
				return false;
			}
			object converted;
			if (!TryConvert(data, typeof(T), out converted))
			{
				return false;
			}
			// Because an equal value returns false, a field starting at 0 reports no change when
			// the server sends 0, so callers that must see 0 start from a sentinel such as -1.
			if (Equals(converted, value))
			{
				return false;
			}
			value = (T)converted;
			return true;
		}

		/// <summary>
		/// 原始数据可能是已解析的表，也可能是JSON字符串。
		/// </summary>
		public static bool CheckAndParseOrgData<T>(object orgData, out T data) where T : class
		{
			data = orgData as T;
			if (data == null && orgData is string)
			{
				data = Utils.Json2Object(orgData as string, true) as T;
			}
			return data != null;
		}

		public static bool TryConvert(object data, Type type, out object converted)
		{
			converted = null;
			if (type.IsInstanceOfType(data))
			{
				converted = data;
				return true;
			}
			try
			{
				if (type == typeof(string))
				{
					converted = Convert.ToString(data, CultureInfo.InvariantCulture);
					return true;
				}
				string text = Convert.ToString(data, CultureInfo.InvariantCulture).Trim();
				if (type == typeof(bool))
				{
					string flag = text.ToLowerInvariant();
					// Booleans accept "true" or "false" in any case, or a number: "0" gives false
					// and "2" gives true. An empty string gives false.
					converted = flag == "true" || (flag != "false" && flag.Length > 0 && double.Parse(flag, CultureInfo.InvariantCulture) != 0);
					return true;
				}
				if (type.IsEnum)
				{
					converted = data is string ? Enum.Parse(type, text, true) : Enum.ToObject(type, Convert.ToInt64(data, CultureInfo.InvariantCulture));
					return true;
				}
				if (type.IsPrimitive || type == typeof(decimal))
				{
					if (data is string)
					{
						if (text.Length == 0)
						{
							return false;
						}
						double number = double.Parse(text, CultureInfo.InvariantCulture);
						// Strings pass through double, so "3.7" becomes 3 for integer types by
						// truncation and stays 3.7 for float, double and decimal.
						converted = type == typeof(float) || type == typeof(double) || type == typeof(decimal) ? Convert.ChangeType(number, type, CultureInfo.InvariantCulture) : Convert.ChangeType(Math.Truncate(number), type, CultureInfo.InvariantCulture);
						return true;
					}
					converted = Convert.ChangeType(data, type, CultureInfo.InvariantCulture);
					return true;
				}
			}
			catch (FormatException)
			{
			}
			catch (InvalidCastException)
			{
			}
			catch (OverflowException)
			{
			}
			catch (ArgumentException)
			{
			}
			// This is reached on a caught conversion error, or for a type that none of the
			// branches handles, such as a class other than string.
			return false;
		}
	}
}
