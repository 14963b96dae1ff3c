/// <summary>
/// Receiver of the real-time message channel: a message, {"action","data"} as JSON, reaches the
/// listeners of its action's port as the server's pushes do.
/// </summary>
public static class RtmCallback
{
    public static void OnMessage(string message)
    {
        MessageHub.inst.OnPush(message);
    }
}
