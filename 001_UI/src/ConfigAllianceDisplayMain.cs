/*
 * Loads alliance display entries from a parsed config Hashtable into dictionaries keyed by string
 * id and by long, plus a list of entries with a non-empty id. It also offers a filter that gathers
 * every entry belonging to one display group. Lookups need BuildDB first. Clear nulls the
 * dictionaries and empties the list, which BuildDB otherwise keeps appending to.
 */
using System.Collections.Generic;
using System.Collections;

public class AllianceDisplayMainInfo {
  public long internalId;

  [Config(Name = "id")]
  public string id;

  [Config(Name = "alliance_display_group_id")]
  public long alliance_display_group_id;

  [Config(Name = "source_type")]
  public string source_type;

  [Config(Name = "source")]
  public string source;

  [Config(Name = "is_visible")]
  public int is_visible;

  [Config(Name = "cm_env_is_visible")]
  public string cm_env_is_visible;

  [Config(Name = "source_description")]
  public string source_description;
}

public class ConfigAllianceDisplayMain {
    private Dictionary<string, AllianceDisplayMainInfo> _datas;
    private Dictionary<long, AllianceDisplayMainInfo> _dicByUniqueId;
    private List<AllianceDisplayMainInfo> _infoList = new List<AllianceDisplayMainInfo>();

    public void BuildDB(object res) {
        ConfigParse parse = new ConfigParse();
        parse.Parse<AllianceDisplayMainInfo, string>(res as Hashtable, "id", out _datas, out _dicByUniqueId);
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
    /// Linear scan over all dictionary values that returns a new list on each call, in dictionary
    /// enumeration order. The argument is compared with alliance_display_group_id, not with the
    /// entry's own key, so passing 3 returns every entry whose group id is 3.
    /// </summary>
    public List<AllianceDisplayMainInfo> GetGroupItem(long interalId) {
        List<AllianceDisplayMainInfo> list = new List<AllianceDisplayMainInfo>();
        var enu = _datas.Values.GetEnumerator();
        while (enu.MoveNext()) {
            // Unlike the list built in BuildDB, entries with an empty id are included here.
            if (enu.Current == null) {
                continue;
            }
            if (enu.Current.alliance_display_group_id == interalId) {
                list.Add(enu.Current);
            }
        }
        return list;
    }

    public AllianceDisplayMainInfo Get(long interalId) {
        if (_dicByUniqueId.ContainsKey(interalId)) {
            return _dicByUniqueId[interalId];
        }
        return null;
    }

    public AllianceDisplayMainInfo Get(string id) {
        if (_datas.ContainsKey(id)) {
            return _datas[id];
        }
        return null;
    }

    public List<AllianceDisplayMainInfo> GetInfoList() {
        return _infoList;
    }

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
