using System;
using UI;
using UnityEngine;

/// <summary>
/// The loading cover shown while a scene's bundles load: Show covers the screen and polls the
/// progress each frame; once MarkHide was called and the progress reaches 1, it uncovers the
/// screen and runs onLoaded. The first argument of Show names the cover's style.
/// </summary>
public class LoadingScreen : MonoBehaviour
{
    private static LoadingScreen _instance;

    public static LoadingScreen Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject("LoadingScreen").AddComponent<LoadingScreen>();
                DontDestroyOnLoad(_instance.gameObject);
            }
            return _instance;
        }
    }

    private Func<float> _progress;
    private Action _onLoaded;
    private bool _hideMarked;

    public int Style { get; private set; }
    public string Tip { get; private set; }
    public bool IsShowing { get; private set; }

    public void Show(int style, Func<float> progress, Action onLoaded)
    {
        Style = style;
        _progress = progress;
        _onLoaded = onLoaded;
        _hideMarked = false;
        IsShowing = true;
        UIManager.inst.ShowSystemBlocker("FullScreenWait");
    }

    public void SetTip(string tip)
    {
        Tip = tip;
    }

    /// <summary>Lets the cover go as soon as loading is complete.</summary>
    public void MarkHide()
    {
        _hideMarked = true;
    }

    void Update()
    {
        if (!IsShowing || !_hideMarked)
            return;
        if (_progress != null && _progress() < 1f)
            return;
        IsShowing = false;
        UIManager.inst.HideSystemBlocker("FullScreenWait");
        Action callback = _onLoaded;
        _onLoaded = null;
        if (callback != null)
            callback();
    }
}
