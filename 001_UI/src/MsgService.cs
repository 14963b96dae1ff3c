/// <summary>
/// Where mail and chat messages are checked before sending, and whether each check is on; set from
/// the login reply.
/// </summary>
public class MsgService
{
    private static MsgService _instance;

    public static MsgService Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new MsgService();
            }
            return _instance;
        }
    }

    public bool MsgCheckFilter;
    public bool RTMFilter;
    public string MsgCheckUrl;
    public string RTMCheckUrl;
}
