/*
 * Stores alliance display group rows parsed from a config Hashtable and derives a localized name,
 * a localized description and an icon texture path on each read. The table class fills a
 * string-keyed dictionary, a long-keyed dictionary and a list of rows with a non-empty id. The
 * list is appended to, so Clear has to come before any second BuildDB.
 */
using System.Collections.Generic;
using System.Collections;

public class AllianceDisplayGroupInfo {
  public long internalId;

  [Config(Name = "id")]
  public string id;

  [Config(Name = "name")]
  public string name;

  [Config(Name = "description")]
  public string description;

  [Config(Name = "icon")]
  public string icon;

  [Config(Name = "show_building_1")]
  public long show_building_1;

  [Config(Name = "show_building_2")]
  public long show_building_2;

    /// <summary>
    /// Calls Utils.XLAT on every access; nothing is cached.
    /// </summary>
    public string LocName {
        get {
            return Utils.XLAT(name);
        }
    }

    public string LocDescription {
        get {
            return Utils.XLAT(description);
        }
    }

    /// <summary>
    /// Plain prefix concatenation: icon "banner" gives "Texture/AllianceDecoration/banner", and a
    /// null icon gives the bare folder prefix.
    /// </summary>
    public string ImagePath {
        get {
            return "Texture/AllianceDecoration/"+ icon;
        }
    }   
}

public class ConfigAllianceDisplayGroup {
    private Dictionary<string, AllianceDisplayGroupInfo> _datas;
    private Dictionary<long, AllianceDisplayGroupInfo> _dicByUniqueId;
    private List<AllianceDisplayGroupInfo> _infoList = new List<AllianceDisplayGroupInfo>();

    public void BuildDB(object res) {
        ConfigParse parse = new ConfigParse();
        parse.Parse<AllianceDisplayGroupInfo, string>(res as Hashtable, "id", out _datas, out _dicByUniqueId);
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

    public AllianceDisplayGroupInfo Get(long interalId) {
        if (_dicByUniqueId.ContainsKey(interalId)) {
            return _dicByUniqueId[interalId];
        }
        return null;
    }

    /// <summary>
    /// Returns null for an unknown id; a null id makes ContainsKey throw ArgumentNullException.
    /// </summary>
    public AllianceDisplayGroupInfo Get(string id) {
        if (_datas.ContainsKey(id)) {
            return _datas[id];
        }
        return null;
    }

    public List<AllianceDisplayGroupInfo> GetInfoList() {
        return _infoList;
    }

    /// <summary>
    /// Nulls both dictionaries but keeps the list object, so Get throws until the next BuildDB
    /// while GetInfoList returns an empty list.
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
