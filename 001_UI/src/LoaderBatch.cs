/*
 * Holds, in order, the requests that LoaderManager.Add starts together; once the batch completes,
 * callers look up each request's result by its Name.
 */
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Requests that LoaderManager runs together; onAllFinish is called once every one of them is done.
/// </summary>
public class LoaderBatch
{
    public readonly List<LoaderInfo> Loaders = new List<LoaderInfo>();
    public Action<LoaderBatch> onAllFinish;

    public void Add(LoaderInfo info)
    {
        Loaders.Add(info);
    }

    public void Add(string name, string url, Hashtable postData, bool isGet, int retryTimes, bool forceEncrypt)
    {
        Add(new LoaderInfo
        {
            Name = name,
            Url = url,
            PostData = postData,
            IsGet = isGet,
            RetryTimes = retryTimes,
            ForceEncrypt = forceEncrypt
        });
    }

    public LoaderInfo GetResultInfo(string name)
    {
        // Returns the first request with this name, or null when none matches; Add does not check
        // for duplicate names.
        return Loaders.Find(info => info.Name == name);
    }

    public void Clear()
    {
        Loaders.Clear();
    }
}
