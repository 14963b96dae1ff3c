/*
 * Holds IAP package group categories, plus a store that BuildDB fills through ConfigParse, keyed
 * on the lowercase id column, into dictionaries by string id and by long internal id.
 * GetAllCategories builds an array once and keeps it until Clear.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class IAPPackageGroupCategory
{
    public long internalId;
    [Config (Name = "id")]
    public string id; 
	[Config(Name = "name")] public string name;
    [Config(Name = "priority")]
    public int priority;   // 优先级

    public string LocName
    {
        get
        {
            return Utils.XLAT (name);
        }
    }
}

public class ConfigIAP_PackageGroupCategory
{
    private Dictionary<string, IAPPackageGroupCategory> m_DataByID;
    private Dictionary<long, IAPPackageGroupCategory> m_DataByInternalID;
    private IAPPackageGroupCategory[] _categoryList;

    public void BuildDB(object result)
    {
        ConfigParse parse = new ConfigParse();
        parse.Parse<IAPPackageGroupCategory, string>(result as Hashtable, "id", out m_DataByID, out m_DataByInternalID);
    }
    
    /// <summary>
    /// TryGetValue leaves cata null when the key is absent, so a missing key returns null instead
    /// of throwing.
    /// </summary>
    public IAPPackageGroupCategory Get(string id)
    {
        IAPPackageGroupCategory cata;
        m_DataByID.TryGetValue(id, out cata);
        return cata;
    }

    public IAPPackageGroupCategory Get(long internalID)
    {
        IAPPackageGroupCategory cata;
        m_DataByInternalID.TryGetValue(internalID, out cata);
        return cata;
    }
	
	/// <summary>
	/// The first call copies the values of m_DataByID into _categoryList in dictionary enumeration
	/// order, not by priority. Later calls return that same array, so an edit made by one caller is
	/// seen by all.
	/// </summary>
	public IAPPackageGroupCategory[] GetAllCategories()
	{
        if (_categoryList == null)
        {
            List<IAPPackageGroupCategory> list = new List<IAPPackageGroupCategory>();

            var enumerator = m_DataByID.Values.GetEnumerator();
            while (enumerator.MoveNext())
            {
                list.Add(enumerator.Current);
            }

            _categoryList = list.ToArray();
        }

	    return _categoryList;
	}

    /// <summary>
    /// Only drops the references; nulling _categoryList makes the next GetAllCategories rebuild
    /// from the newly loaded data.
    /// </summary>
    public void Clear()
    {
        m_DataByID = null;
        m_DataByInternalID = null;
        _categoryList = null;
    }
}
