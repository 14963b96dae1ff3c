using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Helper (assistant) main table: the entries (what to do and where to go) under each sort row.
/// </summary>
public class ConfigAssistantMain {

    private Dictionary<string, AssistantMainInfo> _dataDic;
    private Dictionary<long, AssistantMainInfo> _dataByInternalIdDic;
    ConfigParse parse = new ConfigParse();

    public void BuildDB(object res) {
        parse.Parse<AssistantMainInfo, string>(res as Hashtable, "id", out _dataDic, out _dataByInternalIdDic);
    }

    /// <summary>The entries of a sort row by internalId.</summary>
    public List<AssistantMainInfo> GetBySort(long sortId) {
        List<AssistantMainInfo> list = new List<AssistantMainInfo>();
        foreach (var kv in _dataByInternalIdDic) {
            if (kv.Value.sortId == sortId) {
                list.Add(kv.Value);
            }
        }
        return list;
    }
}
