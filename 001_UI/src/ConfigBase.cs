/*
 * Generic store for one config table. BuildDB parses the raw Hashtable, keyed on the ID column,
 * into two dictionaries and then copies the values into a list. The accessors expose the live
 * collections, and GetData returns null for an unknown key.
 */
using System;
using System.Collections.Generic;

//所有配表Config Class的基类ConfigBase
//实现了数据解析功能，以及2个基础接口
public class ConfigBase<T> where T : BaseInfo
{
	protected Dictionary<long, T> m_infoDicByInternalId;
	protected Dictionary<string, T> m_infoDicByID;
	protected List<T> m_infoList;

	/// <summary>
	/// 表格数据在此一步解析！
	///</summary>
	public virtual void BuildDB(object res)
	{
		ConfigParse parse = new ConfigParse();
		parse.Parse<T, string>(res as System.Collections.Hashtable, "ID", out m_infoDicByID, out m_infoDicByInternalId);
		//1、统一写到List里。
		m_infoList = new List<T>();
		// m_infoList is replaced with a new list just before this loop, so it never keeps rows
		// from an earlier load.
		foreach (var kv in m_infoDicByInternalId)
		{
			m_infoList.Add(kv.Value);
		}
		//2、使用internalId排序。
		m_infoList.Sort(SortInfoList);
	}

	/// <summary>
	/// 清理资源
	///</summary>
	public virtual void Clear()
	{
		if (null != m_infoDicByInternalId)
		{
			m_infoDicByInternalId.Clear();
			// After nulling, InfoDicByInternalId, InfoDicById and InfoList return null until
			// BuildDB runs again.
			m_infoDicByInternalId = null;
		}

		if (null != m_infoDicByID)
		{
			m_infoDicByID.Clear();
			m_infoDicByID = null;
		}

		if (null != m_infoList)
		{
			m_infoList.Clear();
			m_infoList = null;
		}
	}

	public virtual int SortInfoList(T x, T y)
	{
		return x.internalId.CompareTo(y.internalId);
	}

	public Dictionary<long, T> InfoDicByInternalId
	{
		get
		{
			return m_infoDicByInternalId;
		}
	}

	public Dictionary<string, T> InfoDicById
	{
		get
		{
			return m_infoDicByID;
		}
	}

	public List<T> InfoList
	{
		get
		{
			return m_infoList;
		}
	}

	public T GetData(long internalId)
	{
		T info = null;
		m_infoDicByInternalId.TryGetValue(internalId, out info);
		return info;
	}

	public T GetData(string ID)
	{
		T info = null;
		m_infoDicByID.TryGetValue(ID, out info);
		return info;
	}
}
