/*
 * Keeps a priority value per daily deed id, looked up by string ID or by long key. It also keeps
 * an unsorted list of every parsed row in dictionary enumeration order. BuildDB replaces the list
 * on each call and Clear nulls everything, so GetData and GetDatas need a prior BuildDB.
 */
using System.Collections.Generic;
using System.Collections;

public class DailyDeedPriority {
  public long internalId;

  [Config(Name = "id")]
  public string ID;

  [Config(Name = "priority")]
  public int priority;
}

public class ConfigDailyDeedPriority {

    private Dictionary<string, DailyDeedPriority> _dataDic;
    private Dictionary<long, DailyDeedPriority> _dataByInternalIdDic;
    private List<DailyDeedPriority> _dataList;
    /// <summary>
    /// One parser instance is reused across builds.
    /// </summary>
    ConfigParse parse = new ConfigParse();

    public void BuildDB(object res) {
        parse.Parse<DailyDeedPriority, string>(res as Hashtable, "ID", out _dataDic, out _dataByInternalIdDic);
        _dataList = new List<DailyDeedPriority>();

        Dictionary<string, DailyDeedPriority>.Enumerator dataiter = _dataDic.GetEnumerator();
        while (dataiter.MoveNext())
        {
            _dataList.Add(dataiter.Current.Value);
        }
        dataiter.Dispose();
    }

    public void Clear() {
        if (_dataDic != null) {
            _dataDic.Clear();
            _dataDic = null;
        }
        if (_dataByInternalIdDic != null) {
            _dataByInternalIdDic.Clear();
            _dataByInternalIdDic = null;
        }
        if (_dataList != null) {
            _dataList.Clear();
            _dataList = null;
        }
    }

    /// <summary>
    /// TryGetValue leaves data null for a missing key, so an unknown id returns null; a null strID
    /// throws ArgumentNullException.
    /// </summary>
    public DailyDeedPriority GetData(string strID) {
        DailyDeedPriority data = null;
        _dataDic.TryGetValue(strID, out data);
        return data;
    }

    public DailyDeedPriority GetData(long internalId) {
        DailyDeedPriority data = null;
        _dataByInternalIdDic.TryGetValue(internalId, out data);
        return data;
    }

    public List<DailyDeedPriority> GetDatas() {
        return _dataList;
    }


}
