/*
 * Turns an action string and its parameters into a loader batch posted with the session token, and
 * reads the reply in OnReply. SendRequest queues requests and keeps only the head in flight. A
 * head that fails stays queued and stalls the rest until the retry tip resends it. SendLoader
 * bypasses the queue and retries through its own tip.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DB;

/// <summary>
/// Sends the game's actions ("module:method" with a Hashtable of parameters) to the server.
/// SendRequest sends one at a time, in order; when the server can't be reached, the retry tip
/// offers to send it again. SendLoader sends at once. A reply's "data" goes to DBManager before the
/// callback gets its "payload" and the action's MessageHub listeners hear of it; a refused reply
/// goes to the callback whole and its errno to WithOutPopupEvent.
/// </summary>
public class RequestManager
{
    public static RequestManager inst = new RequestManager();

    /// <summary>
    /// Raised with the errno of each refused or unreadable reply, after the callback has run.
    /// </summary>
    public event Action<long> WithOutPopupEvent;

    private class Request
    {
        public string action;
        public Hashtable postData;
        public Action<bool, object> callback;
        public bool blockScreen;
    }

    /// <summary>
    /// Holds the requests that are waiting or in flight; the head is the one being sent and leaves
    /// only when its reply arrives.
    /// </summary>
    private readonly Queue<Request> _queue = new Queue<Request>();
    private Request _sending;
    /// <summary>
    /// Set while the retry tip is open, so a second failure opens no second tip.
    /// </summary>
    private bool _waitingRetry;
    private int _blockCount;

    public void SendRequest(string action, Hashtable postData, Action<bool, object> callback = null, bool blockScreen = false)
    {
        _queue.Enqueue(new Request { action = action, postData = postData, callback = callback, blockScreen = blockScreen });
        if (_sending == null)
        {
            SendNext();
        }
    }

    public void SendLoader(string action, Hashtable postData, Action<bool, object> callback = null, bool blockScreen = false, bool showRetryTip = true)
    {
        LoaderBatch batch = BuildBatch(action, postData);
        batch.onAllFinish = b =>
        {
            LoaderInfo info = b.GetResultInfo(action);
            if (info.ResData == null)
            {
                // With the tip, a retry calls SendLoader again with the same arguments; without
                // it, the callback hears false with no data.
                if (showRetryTip)
                {
                    NetWorkDetector.Instance.RetryTip(() => SendLoader(action, postData, callback, blockScreen, showRetryTip),
                        I2.Loc.ScriptLocalization.Get("data_error_title", true), I2.Loc.ScriptLocalization.Get("data_error_network_description", true));
                }
                else if (callback != null)
                {
                    callback(false, null);
                }
                return;
            }
            OnReply(action, info, callback);
        };
        LoaderManager.inst.Add(batch, blockScreen);
    }

    private void SendNext()
    {
        if (_queue.Count == 0)
        {
            _sending = null;
            return;
        }
        // The head is peeked, not dequeued, so a failed send leaves it first in line for the
        // retry.
        Request request = _sending = _queue.Peek();
        LoaderBatch batch = BuildBatch(request.action, request.postData);
        batch.onAllFinish = b =>
        {
            LoaderInfo info = b.GetResultInfo(request.action);
            if (info.ResData == null)
            {
                ShowRetryTip();
                return;
            }
            // The next request goes out before this one's callback and listeners run, so any
            // requests they send join the queue behind it.
            _queue.Dequeue();
            SendNext();
            OnReply(request.action, info, request.callback);
        };
        LoaderManager.inst.Add(batch, request.blockScreen);
    }

    private static LoaderBatch BuildBatch(string action, Hashtable postData)
    {
        // E.g. "City:rename" gives class "City" and method "rename"; without a colon the method is
        // empty, and text after a second colon is dropped.
        string[] names = action.Split(':');
        Hashtable ht = new Hashtable();
        ht["class"] = names[0];
        ht["method"] = names.Length > 1 ? names[1] : string.Empty;
        ht["params"] = postData ?? new Hashtable();
        ht["token"] = NetApi.inst.Token;
        LoaderBatch batch = new LoaderBatch();
        batch.Add(action, NetApi.inst.BuildApiUrl(string.Empty), ht, false, 1, false);
        return batch;
    }

    private void OnReply(string action, LoaderInfo info, Action<bool, object> callback)
    {
        Hashtable reply = Utils.Json2Object(Encryptor.LoaderDecode(info), true) as Hashtable ?? new Hashtable();
        long time = Utils.TryParseLong(reply, "time");
        // The server time is set only while a sync is in progress and the reply carries a time; it
        // is divided by 1000, so 1500 becomes 1.5.
        if (NetServerTime.inst.IsSyncing && time != 0)
        {
            NetServerTime.inst.SetServerTime(time / 1000.0);
        }
        // Success needs ok to print as "1"; any other value, or none, takes the refused branch.
        if (reply["ok"] != null && reply["ok"].ToString() == "1")
        {
            if (reply["data"] != null)
            {
                // Database rows are updated before the callback, so callbacks and listeners read
                // the new data.
                DBManager.inst.UpdateDatas(reply["data"], time);
            }
            object payload = reply["payload"];
            if (callback != null)
            {
                callback(true, payload);
            }
            MessageHub.inst.GetPortByAction(action).Dispatch(payload);
        }
        else
        {
            if (callback != null)
            {
                callback(false, reply);
            }
            if (WithOutPopupEvent != null)
            {
                WithOutPopupEvent(Utils.TryParseLong(reply, "errno"));
            }
        }
    }

    /// <summary>
    /// Offers to send the stalled request again; a request that is still waiting is sent anew.
    /// </summary>
    public void ShowRetryTip()
    {
        if (_waitingRetry)
        {
            return;
        }
        _waitingRetry = true;
        NetWorkDetector.Instance.RetryTip(() =>
        {
            _waitingRetry = false;
            // Resends the stalled head; if the tip was opened while the queue was idle, confirming
            // it sends nothing.
            if (_sending != null)
            {
                SendNext();
            }
        }, I2.Loc.ScriptLocalization.Get("data_error_title", true), I2.Loc.ScriptLocalization.Get("data_error_network_description", true));
    }

    public void ShowFullScreenBlock()
    {
        // Only the first of nested calls shows the blocker.
        if (_blockCount++ == 0)
        {
            UI.UIManager.inst.ShowSystemBlocker("FullScreenWait");
        }
    }

    public void HideFullScreenBlock()
    {
        // The blocker hides when the count drops back to 0; extra hides at 0 are ignored.
        if (_blockCount > 0 && --_blockCount == 0)
        {
            UI.UIManager.inst.HideSystemBlocker("FullScreenWait");
        }
    }
}
