/*
 * Loads 1v1 monster rows keyed by id and keeps the non-null rows that have an id in a list sorted
 * by internalId through SortByID. Lookups work by internal id, by id string, or by type for the
 * localized name or image path. A type lookup returns the match with the lowest internalId, or an
 * empty string when none matches. BuildDB only appends to the list, and only Clear empties it, so
 * Clear must come before a rebuild.
 */
using System;
using System.Collections.Generic;

public class ConfigAlliance1v1Monster
{
	private Dictionary<string, Alliance1v1MonsterInfo> datas;
	private Dictionary<long, Alliance1v1MonsterInfo> dicByUniqueId;
	private List<Alliance1v1MonsterInfo> alliance1v1MonsterList = new List<Alliance1v1MonsterInfo> ();

	public ConfigAlliance1v1Monster ()
	{
	}

	public void BuildDB(object res)
	{
		ConfigParse parse = new ConfigParse ();
		parse.Parse<Alliance1v1MonsterInfo, string> (res as System.Collections.Hashtable, "id", out datas, out dicByUniqueId);
		foreach (var v in datas.Values) {
			if (v == null)
				continue;
			if (string.IsNullOrEmpty (v.id))
				continue;
			alliance1v1MonsterList.Add (v);
		}
		alliance1v1MonsterList.Sort (SortByID);
	}

	public void Clear()
	{
		// The collections are emptied but kept, so Get and GetInfoList still work afterwards and
		// return null or an empty list.
		if (null != datas)
			datas.Clear ();
		
		if (null != dicByUniqueId)
			dicByUniqueId.Clear ();

		if (null != alliance1v1MonsterList)
			alliance1v1MonsterList.Clear ();
	}

	public List<Alliance1v1MonsterInfo> GetInfoList(){
		return alliance1v1MonsterList ;
	}

	public Alliance1v1MonsterInfo Get(long interalId){
		if (dicByUniqueId.ContainsKey (interalId))
			return dicByUniqueId [interalId];
		return null;
	}
	public Alliance1v1MonsterInfo Get(string id){
		if (datas.ContainsKey (id))
			return datas [id];
		return null;
	}

	/// <summary>
	/// 通过type获取名称
	/// </summary>
	/// <param name="type">Type.</param>
	public string GetNameByType(long type){
		// Several monsters can share a type. For example, if internalIds 4 and 7 are both type 1,
		// the name of internalId 4 is returned.
		for (int i = 0; i < alliance1v1MonsterList.Count; i++) {
			if (alliance1v1MonsterList [i].type == type) {
				return alliance1v1MonsterList [i].LocName;
			}
		}
		return string.Empty;
	}
	/// <summary>
	/// 根据type类型获取ImagePath
	/// </summary>
	/// <returns>The image path by type.</returns>
	/// <param name="type">Type.</param>
	public string GetImagePathByType(long type){
		for (int i = 0; i < alliance1v1MonsterList.Count; i++) {
			if (alliance1v1MonsterList [i].type == type) {
				return alliance1v1MonsterList [i].ImagePath;
			}
		}
		return string.Empty;
	}
	public int SortByID(Alliance1v1MonsterInfo a, Alliance1v1MonsterInfo b)
	{
		return a.internalId.CompareTo(b.internalId);
	}
}
