/*
 * Add starts every request of a batch at once and sets up its retry counts. Each frame, Update on
 * the main thread first runs the actions queued by push readers, then checks every running batch.
 * A finished task stores its bytes, and a failed one is sent again while tries remain. When no
 * task of a batch is pending, the batch is removed, its screen block is lifted and onAllFinish is
 * called, so callbacks never run on a worker thread.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;

/// <summary>
/// Runs the HTTP requests of each LoaderBatch (a failed one is tried again up to its RetryTimes)
/// and calls the batch back on the main thread once all are done. Listen keeps a push channel open
/// and hands each line it reads to its handler, also on the main thread.
/// </summary>
public class LoaderManager : MonoBehaviour
{
    private static LoaderManager _inst;

    public static LoaderManager inst
    {
        get
        {
            if (_inst == null)
            {
                var go = new GameObject("LoaderManager");
                DontDestroyOnLoad(go);
                _inst = go.AddComponent<LoaderManager>();
            }
            return _inst;
        }
    }

    /// <summary>
    /// Shared by all requests. A request still pending after 15 seconds is cancelled, and Update
    /// counts that as a failed try.
    /// </summary>
    private static readonly HttpClient _client = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };
    /// <summary>
    /// A push channel stays open as long as the server keeps it, so this client has no timeout.
    /// </summary>
    private static readonly HttpClient _pushClient = new HttpClient { Timeout = System.Threading.Timeout.InfiniteTimeSpan };

    private class Running
    {
        public LoaderBatch batch;
        public bool blockScreen;
        public List<Task<byte[]>> tasks = new List<Task<byte[]>>();
        /// <summary>
        /// The resends left for each request. With RetryTimes 3, the count is tested as 3, 2, 1 and
        /// then 0, so the request is sent four times before Error is set.
        /// </summary>
        public int[] triesLeft;
    }

    private readonly List<Running> _running = new List<Running>();
    private readonly ConcurrentQueue<Action> _mainThread = new ConcurrentQueue<Action>();

    public void Add(LoaderBatch batch, bool blockScreen)
    {
        var run = new Running { batch = batch, blockScreen = blockScreen, triesLeft = new int[batch.Loaders.Count] };
        for (int i = 0; i < batch.Loaders.Count; i++)
        {
            LoaderInfo info = batch.Loaders[i];
            // Clears any earlier outcome, so after a Retry the infos hold only this run's result.
            info.ResData = null;
            info.Error = null;
            run.triesLeft[i] = info.RetryTimes;
            run.tasks.Add(Send(info));
        }
        if (blockScreen)
        {
            RequestManager.inst.ShowFullScreenBlock();
        }
        _running.Add(run);
    }

    private static Task<byte[]> Send(LoaderInfo info)
    {
        if (info.IsGet || info.PostData == null)
        {
            return _client.GetByteArrayAsync(info.Url);
        }
        var content = new StringContent(Utils.Object2Json(info.PostData), Encoding.UTF8, "application/json");
        // A non-success status throws inside the continuation, which faults the task, so Update
        // treats it as a failed try and resends it.
        return _client.PostAsync(info.Url, content).ContinueWith(t =>
        {
            t.Result.EnsureSuccessStatusCode();
            return t.Result.Content.ReadAsByteArrayAsync().Result;
        });
    }

    public void Listen(string url, Action<string> onLine)
    {
        // The reading runs on a worker thread and ends when the server closes the stream.
        Task.Run(async () =>
        {
            using (var stream = await _pushClient.GetStreamAsync(url))
            using (var reader = new StreamReader(stream, Encoding.UTF8))
            {
                string line;
                while ((line = await reader.ReadLineAsync()) != null)
                {
                    // Copied to a local, because the loop variable is shared across iterations and
                    // each queued closure must keep its own line.
                    string text = line;
                    _mainThread.Enqueue(() => onLine(text));
                }
            }
        });
    }

    private void Update()
    {
        Action action;
        while (_mainThread.TryDequeue(out action))
        {
            action();
        }
        // Walks backwards so that RemoveAt does not shift batches still to be checked, and batches
        // added by a callback, which go on the end, are not visited this frame.
        for (int r = _running.Count - 1; r >= 0; r--)
        {
            Running run = _running[r];
            bool done = true;
            for (int i = 0; i < run.tasks.Count; i++)
            {
                Task<byte[]> task = run.tasks[i];
                LoaderInfo info = run.batch.Loaders[i];
                if (!task.IsCompleted)
                {
                    done = false;
                }
                else if (task.Status == TaskStatus.RanToCompletion)
                {
                    info.ResData = task.Result;
                }
                else if (run.triesLeft[i]-- > 0)
                {
                    run.tasks[i] = Send(info);
                    done = false;
                }
                else
                {
                    info.Error = task.Exception != null ? task.Exception.GetBaseException().Message : "failed";
                }
            }
            if (done)
            {
                _running.RemoveAt(r);
                if (run.blockScreen)
                {
                    RequestManager.inst.HideFullScreenBlock();
                }
                if (run.batch.onAllFinish != null)
                {
                    run.batch.onAllFinish(run.batch);
                }
            }
        }
    }
}
