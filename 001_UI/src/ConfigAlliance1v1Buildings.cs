/*
 * Loads 1v1 alliance building rows keyed by id and also keeps them in a list sorted by internalId
 * for scans. Lookups work by internal id, by id string, by map coordinate, or by type for the name
 * or image path, and each scan returns the match with the lowest internalId. BuildDB only appends
 * to _infoList, and only Clear empties it, so Clear must run before a rebuild or the list holds
 * duplicates.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ConfigAlliance1v1Buildings
{
	Dictionary<string, Alliance1v1BuildingsInfo> _datas;
	Dictionary<long, Alliance1v1BuildingsInfo> _dicByUniqueId;


	List<Alliance1v1BuildingsInfo> _infoList = new List<Alliance1v1BuildingsInfo> ();

	public ConfigAlliance1v1Buildings() {
	}

	public void BuildDB(object res)
	{
		ConfigParse parse = new ConfigParse();
		parse.Parse<Alliance1v1BuildingsInfo, string>(res as System.Collections.Hashtable, "id", out _datas, out _dicByUniqueId);

		// Rows that are null or have no id are left out of the list but stay in both dictionaries.
		foreach (var k in _datas.Values) {
			if (k == null)
				continue;
			if (string.IsNullOrEmpty (k.id))
				continue;
			_infoList.Add (k);
		}

		_infoList.Sort ((Alliance1v1BuildingsInfo x, Alliance1v1BuildingsInfo y) => {
			return x.internalId.CompareTo(y.internalId);
		});
	}

	public void Clear()
	{
		// Empties the collections without nulling them, so later lookups return null or an empty
		// list instead of failing.
		if (null != _datas)
			_datas.Clear();

		if (null != _dicByUniqueId)
			_dicByUniqueId.Clear();

		if (null != _infoList)
			_infoList.Clear();
	}

	public List<Alliance1v1BuildingsInfo> GetInfoList(){
		return _infoList ;
	}

	public Alliance1v1BuildingsInfo Get(long interalId){
		if (_dicByUniqueId.ContainsKey (interalId))
			return _dicByUniqueId [interalId];
		return null;
	}

	public Alliance1v1BuildingsInfo Get(string id){
		if (_datas.ContainsKey (id))
			return _datas [id];
		return null;
	}

	public Alliance1v1BuildingsInfo Get(Coordinate coord){
		for (int i = 0; i < _infoList.Count; ++i) {
			var data = _infoList [i];
			// Only the exact coordinate stored in the row matches; size is not considered here.
			if (data.coordinateX == coord.X && data.coordinateY == coord.Y) {
				return data;
			}
		}
		return null;
	}

	/// <summary>
	/// 通过type获取名称,只支持类型1和2
	/// </summary>
	/// <param name="type">Type.</param>
	public string GetNameByType(long type){
		for (int i = 0, imax = _infoList.Count; i < imax; ++i) {
			if (_infoList [i].type == type) {
				return _infoList [i].LocUiShowName;
			}
		}
		return string.Empty;
	}
	/// <summary>
	/// 根据type类型获取ImagePath；1,2
	/// </summary>
	/// <returns>The image path by type.</returns>
	/// <param name="type">Type.</param>
	public string GetImagePathByType(long type){
		for (int i = 0; i < _infoList.Count; i++) {
			if (_infoList [i].type == type) {
				return _infoList [i].ImagePath;
			}
		}
		return string.Empty;
	}

}
