/*
 * Holds display appearance rows parsed from a config Hashtable, reachable by string id, by long
 * key, and as a list of rows with a non-empty id in dictionary enumeration order. BuildDB appends
 * to the list, so Clear must run before a rebuild. Clear also nulls both dictionaries, so Get
 * throws until BuildDB runs again.
 */
using System.Collections.Generic;
using System.Collections;

public class AllianceDisplayAppearanceInfo {
  public long internalId;

  [Config(Name = "id")]
  public string id;

  [Config(Name = "alliance_display_group_id")]
  public string alliance_display_group_id;

  [Config(Name = "building_type")]
  public string building_type;

  [Config(Name = "building_appearance")]
  public string building_appearance;
}

public class ConfigAllianceDisplayAppearance {
    private Dictionary<string, AllianceDisplayAppearanceInfo> _datas;
    private Dictionary<long, AllianceDisplayAppearanceInfo> _dicByUniqueId;

    private List<AllianceDisplayAppearanceInfo> _infoList = new List<AllianceDisplayAppearanceInfo>();

    public void BuildDB(object res) {
        ConfigParse parse = new ConfigParse();
        parse.Parse<AllianceDisplayAppearanceInfo, string>(res as Hashtable, "id", out _datas, out _dicByUniqueId);
        var enu = _datas.Values.GetEnumerator();
        while (enu.MoveNext()) {
            if (enu.Current == null) {
                continue;
            }
            if (!string.IsNullOrEmpty(enu.Current.id)) {
                _infoList.Add(enu.Current);
            }
        }
    }

    /// <summary>
    /// Returns null for an unknown key; it needs BuildDB first, because before that and after Clear
    /// the dictionary is null.
    /// </summary>
    public AllianceDisplayAppearanceInfo Get(long interalId) {
        if (_dicByUniqueId.ContainsKey(interalId)) {
            return _dicByUniqueId[interalId];
        }
        return null;
    }

    public AllianceDisplayAppearanceInfo Get(string id) {
        if (_datas.ContainsKey(id)) {
            return _datas[id];
        }
        return null;
    }

    public List<AllianceDisplayAppearanceInfo> GetInfoList() {
        return _infoList;
    }

    /// <summary>
    /// The list object is kept and only emptied, so references taken earlier from GetInfoList stay
    /// valid but hold no rows.
    /// </summary>
    public void Clear() {
        if (_datas != null) {
            _datas.Clear();
            _datas = null;
        }
        if (_dicByUniqueId != null) {
            _dicByUniqueId.Clear();
            _dicByUniqueId = null;
        }
        _infoList.Clear();
    }
}
