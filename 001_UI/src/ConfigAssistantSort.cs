using System.Collections.Generic;
using System.Collections;

public class AssistantSortInfo {
  public long internalId;

  [Config(Name = "id")]
  public string id;

  [Config(Name = "loc_key")]
  public string locKey;

  /// <summary>The group (AssistantGroupInfo.internalId) it is under.</summary>
  [Config(Name = "group_id")]
  public long groupId;
}

/// <summary>
/// Helper (assistant) sort table: the sort rows shown under a group of the tutorial helper.
/// </summary>
public class ConfigAssistantSort {

    private Dictionary<string, AssistantSortInfo> _dataDic;
    private Dictionary<long, AssistantSortInfo> _dataByInternalIdDic;
    ConfigParse parse = new ConfigParse();

    public void BuildDB(object res) {
        parse.Parse<AssistantSortInfo, string>(res as Hashtable, "id", out _dataDic, out _dataByInternalIdDic);
    }

    /// <summary>The sort rows of a group by internalId.</summary>
    public List<AssistantSortInfo> GetByGroup(long groupId) {
        List<AssistantSortInfo> list = new List<AssistantSortInfo>();
        foreach (var kv in _dataByInternalIdDic) {
            if (kv.Value.groupId == groupId) {
                list.Add(kv.Value);
            }
        }
        return list;
    }

    public AssistantSortInfo Get(long internalId) {
        AssistantSortInfo data = null;
        _dataByInternalIdDic.TryGetValue(internalId, out data);
        return data;
    }
}
