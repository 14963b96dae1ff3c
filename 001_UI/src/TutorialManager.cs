using System;
using System.Collections.Generic;
using UnityEngine;
using UI;

/// <summary>
/// Shows a run of tutorial steps one after another, each in a TutorialDialog over the screens
/// (its layer can be switched off so a touch reaches what lies under it). onTutotialFinished tells
/// when a run ends, done or terminated.
/// </summary>
public class TutorialManager
{
    public enum ResolutionMode
    {
        HighRes,
        LowRes,
    }

    public const string DIALOG_PATH = "Prefab/UI/Dialogs/Tutorial/TutorialDialog";

    private static TutorialManager _instance;

    public static TutorialManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new TutorialManager();
            }
            return _instance;
        }
    }

    public event Action onTutotialFinished;

    public ResolutionMode Resolution = ResolutionMode.HighRes;

    private readonly Queue<TutorialData> _steps = new Queue<TutorialData>();
    private TutorialDialog _current;
    private bool _paused;

    public bool IsRunning { get; private set; }

    /// <summary>The step shown now, null when no run goes on.</summary>
    public TutorialData CurrentStep
    {
        get { return _current == null ? null : _current.Data; }
    }

    public void Run(List<TutorialData> steps)
    {
        if (IsRunning || steps == null || steps.Count == 0)
            return;
        _steps.Clear();
        foreach (TutorialData step in steps)
            _steps.Enqueue(step);
        IsRunning = true;
        _paused = false;
        ShowNext();
    }

    void ShowNext()
    {
        CloseCurrent();
        if (_steps.Count == 0)
        {
            End();
            return;
        }
        GameObject prefab = AssetManager.Instance.HandyLoad(DIALOG_PATH, typeof(GameObject)) as GameObject;
        GameObject go = prefab == null ? null : UnityEngine.Object.Instantiate(prefab);
        _current = go == null ? null : go.GetComponent<TutorialDialog>();
        if (_current == null)
        {
            End();
            return;
        }
        go.transform.SetParent(UIManager.inst.ui2DOverlayCamera.transform);
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        go.SetActive(!_paused);
        _current.onFinished = ShowNext;
        _current.Open(new TutorialDialog.Parameter() { td = _steps.Dequeue() });
    }

    /// <summary>Stops the run at once; the steps left are not shown.</summary>
    public void Terminate()
    {
        if (!IsRunning)
            return;
        _steps.Clear();
        CloseCurrent();
        End();
    }

    public void Pause()
    {
        _paused = true;
        ActiveTutorialLayer(false);
    }

    public void Resume()
    {
        _paused = false;
        ActiveTutorialLayer(true);
    }

    /// <summary>Switches the shown step on or off (off, touches reach the screens under it).</summary>
    public void ActiveTutorialLayer(bool active)
    {
        if (_current != null)
            _current.gameObject.SetActive(active && !_paused);
    }

    void CloseCurrent()
    {
        if (_current != null)
        {
            _current.onFinished = null;
            UnityEngine.Object.Destroy(_current.gameObject);
        }
        _current = null;
    }

    void End()
    {
        IsRunning = false;
        if (onTutotialFinished != null)
            onTutotialFinished();
    }
}
