using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One HubPort per action name. Replies reach the port of their request's action; pushes, read
/// from the server's push channel once Connect has run, reach the port their "action" names.
/// </summary>
public class MessageHub
{
    public static MessageHub inst = new MessageHub();

    private readonly Dictionary<string, HubPort> _ports = new Dictionary<string, HubPort>();
    private string _pushUrl;

    public HubPort GetPortByAction(string action)
    {
        HubPort port;
        if (!_ports.TryGetValue(action, out port))
        {
            port = new HubPort(action);
            _ports.Add(action, port);
        }
        return port;
    }

    public void Connect()
    {
        string url = NetApi.inst.BuildPushUrl();
        if (url == _pushUrl)
        {
            return;
        }
        _pushUrl = url;
        LoaderManager.inst.Listen(url, OnPush);
    }

    public void OnPush(string line)
    {
        Hashtable push = Utils.Json2Object(line, true) as Hashtable;
        if (push != null && push["action"] != null)
        {
            GetPortByAction(push["action"].ToString()).Dispatch(push["data"]);
        }
    }
}
