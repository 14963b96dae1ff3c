/*
 * Lazily created singleton that holds a table of chance URLs decoded from server data, keyed by
 * position in the list. Each Decode with a non-empty list replaces the table. The getters then
 * look entries up by index, with the chest entry fixed at index 5, and GetSubUrl shortens a URL
 * for display.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class ProbabilityManager
{
#region Init
    private static ProbabilityManager _instance;

    public static ProbabilityManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new ProbabilityManager();
            }
            return _instance;
        }
    }

    public void Init()
    {
        GameEngine.Instance.OnGameModeReady += OnGameModeReady;
    }

    public void Dispose()
    {
        GameEngine.Instance.OnGameModeReady -= OnGameModeReady;
    }

    private void OnGameModeReady()
    {

    }

#endregion

#region Data

    private static readonly int CHEST_INDEX = 5;
    private static readonly int LENGTH = 22;//字符长度

    /// <summary>
    /// Null until the first non-empty Decode; the getters treat that as no entry.
    /// </summary>
    private Dictionary<long, ChanceUrl> _probabilityDataDic;
    
    public void Decode(object data)
    {
        ArrayList list = data as ArrayList;
        int count = list.Count;
        // An empty list leaves the previous table untouched.
        if (count > 0)
        {
            if (_probabilityDataDic == null)
            {
                _probabilityDataDic = new Dictionary<long, ChanceUrl>();
            }

            _probabilityDataDic.Clear();
            for (int i = 0; i < count; i++)
            {
                Hashtable item = list[i] as Hashtable;

                // Keys are list positions and the table was just cleared, so each index is added
                // once.
                if (_probabilityDataDic.ContainsKey(i) == false)
                {
                    ChanceUrl cu = new ChanceUrl();
                    cu.valid = (bool)item["valid"];
                    cu.url = item["url"].ToString();
                    UnityEngine.Debug.Log("ProbabilityManager.Decode " + cu.valid + " " + cu.url);
                    _probabilityDataDic.Add(i, cu);
                }
            }
        }
    }

    /// <summary>
    /// Returns null when nothing has been decoded or the index has no entry.
    /// </summary>
    public ChanceUrl? GetChanceUrl(long index)
    {
        if (_probabilityDataDic != null && _probabilityDataDic.ContainsKey(index))
        {
            ChanceUrl cu = _probabilityDataDic[index];

            return cu;
        }

        return null;
    }    
    
    public ChanceUrl? GetChestChanceUrl()
    {
        return GetChanceUrl(CHEST_INDEX);
    }

    /// <summary>
    /// Cuts URLs longer than 22 characters to their first 22 plus an ellipsis, so a 30-character
    /// URL becomes 25 characters. Null or empty input gives an empty string.
    /// </summary>
    public string GetSubUrl(string valueUrl)
    {
        if (!string.IsNullOrEmpty(valueUrl))
        {
            string returnstr = valueUrl;
            if (valueUrl.Length > LENGTH)
            {
                returnstr = valueUrl.Substring(0, LENGTH) + "...";
            }

            return returnstr;
        }
        else
        {
            return string.Empty;
        }
    }
    #endregion
}
