using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Helper (assistant) type table: the top tabs of the tutorial helper.
/// </summary>
public class ConfigAssistantType {

    private Dictionary<string, AssistantTypeInfo> _dataDic;
    private Dictionary<long, AssistantTypeInfo> _dataByInternalIdDic;
    ConfigParse parse = new ConfigParse();

    public void BuildDB(object res) {
        parse.Parse<AssistantTypeInfo, string>(res as Hashtable, "id", out _dataDic, out _dataByInternalIdDic);
    }

    /// <summary>All tabs by internalId.</summary>
    public List<AssistantTypeInfo> GetAll() {
        return new List<AssistantTypeInfo>(_dataByInternalIdDic.Values);
    }
}
