using System;
using UI;

/// <summary>
/// The loading cover shown while a set of bundles loads, split into one step per bundle: Show
/// covers the screen, each Step counts one bundle, the last step uncovers it and runs onFinished.
/// </summary>
public class LoadingScreenDivide
{
    private static LoadingScreenDivide _instance;

    public static LoadingScreenDivide Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new LoadingScreenDivide();
            }
            return _instance;
        }
    }

    private int _steps;
    private int _done;
    private Action _onFinished;

    public bool IsShowing { get; private set; }

    public void Show(int steps, Action onFinished)
    {
        _steps = steps;
        _done = 0;
        _onFinished = onFinished;
        IsShowing = true;
        UIManager.inst.ShowSystemBlocker("FullScreenWait");
    }

    public void Step()
    {
        if (!IsShowing)
            return;
        _done++;
        if (_done >= _steps)
        {
            IsShowing = false;
            UIManager.inst.HideSystemBlocker("FullScreenWait");
            Action callback = _onFinished;
            _onFinished = null;
            if (callback != null)
                callback();
        }
    }
}
