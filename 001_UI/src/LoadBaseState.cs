using System;
using System.Collections;

/// <summary>
/// One step of the game's loading: Prepare sends its requests in batch, OnAllFileFinish reads the
/// replies, Finish hands on to the next step. A step whose replies don't come offers to retry.
/// </summary>
public abstract class LoadBaseState
{
    protected LoaderBatch batch = new LoaderBatch();

    public int Step { get; private set; }
    public bool IsDestroy { get; private set; }
    public Action<LoadBaseState> onFinish;

    protected LoadBaseState(int step)
    {
        Step = step;
        batch.onAllFinish = OnAllFileFinish;
    }

    public abstract string Key { get; }

    protected abstract SplashDataConfig.Phase CurrentPhase { get; }

    public void Start()
    {
        Prepare();
    }

    protected virtual void Prepare()
    {
        RefreshProgress();
    }

    protected void RefreshProgress()
    {
        RefreshProgress(SplashDataConfig.GetValue(CurrentPhase));
    }

    protected virtual void RefreshProgress(float value)
    {
        Preloader.SplashScreen(I2.Loc.ScriptLocalization.Get("load_" + Key, true), value);
    }

    protected LoaderInfo GetLoaderInfo(string name, string url)
    {
        return new LoaderInfo { Name = name, Url = url, RetryTimes = 3 };
    }

    protected void ResetBatch()
    {
        batch.Clear();
    }

    /// <summary>
    /// When a request got no reply after its tries, the retry prompt offers Retry.
    /// </summary>
    protected virtual void OnAllFileFinish(LoaderBatch batch)
    {
        if (batch.Loaders.Exists(info => info.ResData == null))
        {
            ShowRetry();
        }
    }

    /// <summary>
    /// A reply that is not a JSON object can't be read: the retry prompt offers Retry.
    /// </summary>
    protected bool CheckResult(LoaderInfo info)
    {
        if (Utils.Json2Object(Encryptor.LoaderDecode(info), true) is Hashtable)
        {
            return true;
        }
        ShowRetry();
        return false;
    }

    private void ShowRetry()
    {
        NetWorkDetector.Instance.RetryTip(Retry, I2.Loc.ScriptLocalization.Get("data_error_title", true),
            I2.Loc.ScriptLocalization.Get("data_error_initialization1_description", true));
    }

    protected virtual void Retry()
    {
        ResetBatch();
        Prepare();
    }

    protected virtual void Finish()
    {
        Dispose();
        if (onFinish != null)
        {
            onFinish(this);
        }
    }

    public void Dispose()
    {
        if (IsDestroy)
        {
            return;
        }
        IsDestroy = true;
        OnDispose();
    }

    protected virtual void OnDispose()
    {
    }
}
