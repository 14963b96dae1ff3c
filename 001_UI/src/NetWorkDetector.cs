using System;
using UnityEngine;

/// <summary>
/// Tells the player when the network or the server fails: the retry prompt, and the restart-or-quit
/// prompt for errors the game can't go on from.
/// </summary>
public class NetWorkDetector
{
    public enum RestartErrorType
    {
        Loading,
    }

    public enum NetWorkState
    {
        NONE,
        WIFI,
    }

    private static NetWorkDetector _instance;

    public static NetWorkDetector Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new NetWorkDetector();
            }
            return _instance;
        }
    }

    private bool _readyRestart;

    public void RetryTip(Action retry, string title, string content)
    {
        MessageBoxWith1Button.Parameter param = new MessageBoxWith1Button.Parameter();
        param.Title = title;
        param.Content = content;
        param.Okay = Utils.XLAT("id_uppercase_okay");
        param.OkayCallback = () => retry();
        UI.UIManager.inst.OpenPopup("MessageBoxWith1Button", param);
    }

    /// <summary>
    /// WIFI when a local network is up, else NONE.
    /// </summary>
    public NetWorkState GetNetWorkState()
    {
        return System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable() ? NetWorkState.WIFI : NetWorkState.NONE;
    }

    /// <summary>
    /// A network is up (GetNetWorkState is not NONE).
    /// </summary>
    public bool IsConnectionAvailable
    {
        get { return GetNetWorkState() != NetWorkState.NONE; }
    }

    /// <summary>
    /// Records one network event (name, detail, status code, timings) in the log.
    /// </summary>
    public void SaveRUMData(string eventName, string detail, string code, long startTime, long endTime, long duration)
    {
        Debug.Log(string.Format("RUM {0} [{1}] {2} {3}-{4} {5}", eventName, code, detail, startTime, endTime, duration));
    }

    /// <summary>
    /// Records one BI event (name, JSON detail) in the log.
    /// </summary>
    public void PushBI(string eventName, string json)
    {
        Debug.Log(string.Format("BI {0} {1}", eventName, json));
    }

    public bool IsReadyRestart()
    {
        return _readyRestart;
    }

    public void SendRestartGameError2RUM(RestartErrorType type, string step, string message)
    {
        Debug.LogError(string.Format("restart error {0} {1}: {2}", type, step, message));
    }

    public void RestartOrQuitGame(string content, string title)
    {
        _readyRestart = true;
        MessageBoxWith2Buttons.Parameter param = new MessageBoxWith2Buttons.Parameter();
        param.title = title;
        param.content = content;
        param.yes = Utils.XLAT("id_uppercase_yes");
        param.no = Utils.XLAT("id_uppercase_no");
        param.yesCallback = () =>
        {
            _readyRestart = false;
            GameEngine.Instance.MarkRestartGame(GameEngine.LoadMode.Full);
        };
        param.noCallback = Application.Quit;
        UI.UIManager.inst.OpenPopup("MessageBoxWith2Buttons", param);
    }
}
