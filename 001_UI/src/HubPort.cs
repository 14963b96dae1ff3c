using System;
using System.Collections;

/// <summary>
/// The port of one action: sends its requests and tells its listeners of every reply and every
/// push that arrives under its name.
/// </summary>
public class HubPort
{
    public readonly string action;
    private event Action<object> _listeners;

    public HubPort(string action)
    {
        this.action = action;
    }

    public void AddEvent(Action<object> handler)
    {
        _listeners += handler;
    }

    public void RemoveEvent(Action<object> handler)
    {
        _listeners -= handler;
    }

    public void Dispatch(object data)
    {
        if (_listeners != null)
        {
            _listeners(data);
        }
    }

    public void SendRequest(Hashtable postData = null, Action<bool, object> callback = null, bool blockScreen = false)
    {
        RequestManager.inst.SendRequest(action, postData, callback, blockScreen);
    }

    public void SendLoader(Hashtable postData = null, Action<bool, object> callback = null, bool blockScreen = false, bool showRetryTip = true)
    {
        RequestManager.inst.SendLoader(action, postData, callback, blockScreen, showRetryTip);
    }
}
