/*
 * Builds typed row objects from a raw table through reflection, filling each field or property
 * marked with ConfigAttribute from its column. Parse collects the marked members once, visits rows
 * in ascending key order, fills each new object, then indexes it by internalId and by the chosen
 * key column. Every assigned value goes through ChangeType, reached via SetValue.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

/// <summary>
/// 配表解析：表格是一个Hashtable，键为行的internalId，值为一行（列名 -> 值）。
/// 每行new出一个T，按字段上的[Config(Name = "列名")]赋值，缺少的列保持字段默认值；
/// internalId由行的键赋值。结果按internalId升序写入两个字典：按key列的值、按internalId。
/// </summary>
public class ConfigParse
{
	/// <summary>
	/// Both outputs are always new dictionaries, so a null table gives two empty ones. Entries
	/// whose value isn't a Hashtable or whose key doesn't parse as a long are skipped.
	/// </summary>
	public void Parse<T, K>(Hashtable table, string key, out Dictionary<K, T> dataByKey, out Dictionary<long, T> dataByInternalId)
	{
		dataByKey = new Dictionary<K, T>();
		dataByInternalId = new Dictionary<long, T>();
		if (table == null)
		{
			return;
		}

		List<KeyValuePair<MemberInfo, ConfigAttribute>> columns = GetColumns(typeof(T));
		MemberInfo keyMember = null;
		MemberInfo internalIdMember = FindMember(typeof(T), "internalId");
		foreach (var column in columns)
		{
			// The key may name the member or its column; if several match, the last one wins.
			if (column.Key.Name == key || column.Value.Name == key)
			{
				keyMember = column.Key;
			}
		}

		List<long> internalIds = new List<long>();
		Dictionary<long, Hashtable> rows = new Dictionary<long, Hashtable>();
		foreach (DictionaryEntry entry in table)
		{
			long internalId;
			Hashtable row = entry.Value as Hashtable;
			if (row == null || !long.TryParse(Convert.ToString(entry.Key, CultureInfo.InvariantCulture), NumberStyles.Integer, CultureInfo.InvariantCulture, out internalId))
			{
				continue;
			}
			internalIds.Add(internalId);
			rows[internalId] = row;
		}
		internalIds.Sort();

		foreach (long internalId in internalIds)
		{
			Hashtable row = rows[internalId];
			T info = Activator.CreateInstance<T>();
			// The object is boxed once so a struct T is filled in place by reflection; setting
			// members on info directly would change only a copy.
			object boxed = info;
			if (internalIdMember != null)
			{
				SetValue(internalIdMember, boxed, internalId);
			}
			foreach (var column in columns)
			{
				// A missing or null cell leaves the member at its constructed default.
				if (!row.ContainsKey(column.Value.Name) || row[column.Value.Name] == null)
				{
					continue;
				}
				object value = row[column.Value.Name];
				if (column.Value.CustomParse)
				{
					// A custom column's type is created with its parameterless constructor and fed
					// the raw cell through Parse(object), and that instance is what gets stored.
					object custom = Activator.CreateInstance(column.Value.CustomType);
					MethodInfo parse = column.Value.CustomType.GetMethod("Parse", new Type[] { typeof(object) });
					parse.Invoke(custom, new object[] { value });
					SetValue(column.Key, boxed, custom);
				}
				else
				{
					SetValue(column.Key, boxed, value);
				}
			}
			info = (T)boxed;
			dataByInternalId[internalId] = info;
			if (keyMember != null)
			{
				// The key is read back after conversion to the member's type, then converted to K;
				// a null key keeps the row out of dataByKey only.
				object keyValue = GetValue(keyMember, boxed);
				if (keyValue != null)
				{
					dataByKey[(K)ChangeType(keyValue, typeof(K))] = info;
				}
			}
		}
	}

	static List<KeyValuePair<MemberInfo, ConfigAttribute>> GetColumns(Type type)
	{
		var columns = new List<KeyValuePair<MemberInfo, ConfigAttribute>>();
		foreach (MemberInfo member in type.GetMembers(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
		{
			if (member.MemberType != MemberTypes.Field && member.MemberType != MemberTypes.Property)
			{
				continue;
			}
			ConfigAttribute attribute = Attribute.GetCustomAttribute(member, typeof(ConfigAttribute), true) as ConfigAttribute;
			if (attribute != null)
			{
				columns.Add(new KeyValuePair<MemberInfo, ConfigAttribute>(member, attribute));
			}
		}
		return columns;
	}

	static MemberInfo FindMember(Type type, string name)
	{
		// The exact name first: a row class may hold both the field internalId and a read-only InternalID.
		MemberInfo[] members = type.GetMember(name, MemberTypes.Field | MemberTypes.Property, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		// With no exact match, case is ignored; the first member found is used.
		if (members.Length == 0)
			members = type.GetMember(name, MemberTypes.Field | MemberTypes.Property, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.IgnoreCase);
		return members.Length > 0 ? members[0] : null;
	}

	static object GetValue(MemberInfo member, object target)
	{
		FieldInfo field = member as FieldInfo;
		return field != null ? field.GetValue(target) : ((PropertyInfo)member).GetValue(target, null);
	}

	static void SetValue(MemberInfo member, object target, object value)
	{
		FieldInfo field = member as FieldInfo;
		Type type = field != null ? field.FieldType : ((PropertyInfo)member).PropertyType;
		object converted = ChangeType(value, type);
		if (field != null)
		{
			field.SetValue(target, converted);
		}
		else
		{
			((PropertyInfo)member).SetValue(target, converted, null);
		}
	}

	/// <summary>
	/// 表格里的数字可能是long/double或字符串；空字符串给出目标类型的默认值。
	/// </summary>
	static object ChangeType(object value, Type type)
	{
		if (value == null || type.IsInstanceOfType(value))
		{
			return value;
		}
		if (type == typeof(string))
		{
			return Convert.ToString(value, CultureInfo.InvariantCulture);
		}
		string text = value as string;
		// Whitespace-only text gives the type's default, so "  " becomes 0 for int; strings were
		// already returned above.
		if (text != null && text.Trim().Length == 0)
		{
			return Activator.CreateInstance(type);
		}
		if (type == typeof(bool) && !(value is bool))
		{
			// Values are compared as invariant text, so 1, "1" and "TRUE" give true, while 2 or
			// "yes" give false.
			string flag = Convert.ToString(value, CultureInfo.InvariantCulture).Trim().ToLowerInvariant();
			return flag == "1" || flag == "true";
		}
		if (type.IsEnum)
		{
			object parsed;
			if (text != null)
			{
				// Names match ignoring case and unknown ones give the zero value; numbers are cast
				// even when no member has that value.
				return Enum.TryParse(type, text, true, out parsed) ? parsed : Activator.CreateInstance(type);
			}
			return Enum.ToObject(type, Convert.ToInt64(value, CultureInfo.InvariantCulture));
		}
		if (text != null && (type == typeof(long) || type == typeof(int)))
		{
			// Text is parsed as double first so "3.0" becomes 3; the conversion rounds halves to
			// even, so "2.5" gives 2.
			return Convert.ChangeType(double.Parse(text, CultureInfo.InvariantCulture), type, CultureInfo.InvariantCulture);
		}
		return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
	}
}
