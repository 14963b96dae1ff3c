using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Helper (assistant) group table: the right tabs (categories) under each top tab.
/// </summary>
public class ConfigAssistantGroup {

    private Dictionary<string, AssistantGroupInfo> _dataDic;
    private Dictionary<long, AssistantGroupInfo> _dataByInternalIdDic;
    ConfigParse parse = new ConfigParse();

    public void BuildDB(object res) {
        parse.Parse<AssistantGroupInfo, string>(res as Hashtable, "id", out _dataDic, out _dataByInternalIdDic);
    }

    /// <summary>The groups of a top tab by internalId.</summary>
    public List<AssistantGroupInfo> GetByType(long typeId) {
        List<AssistantGroupInfo> list = new List<AssistantGroupInfo>();
        foreach (var kv in _dataByInternalIdDic) {
            if (kv.Value.typeId == typeId) {
                list.Add(kv.Value);
            }
        }
        return list;
    }
}
