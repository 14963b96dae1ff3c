/*
 * Attribute read by ConfigParse and set by name in usages such as [Config(Name = "id")].
 */
using System;

/// <summary>
/// 配表列映射：把一个字段（或属性）绑定到表格的一列，ConfigParse按此赋值。
/// CustomParse为true时，先new出CustomType，再调用它的Parse(object)解析该列的值。
/// </summary>
[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false)]
public class ConfigAttribute : Attribute
{
	public string Name;
	public bool CustomParse;
	public Type CustomType;
}
