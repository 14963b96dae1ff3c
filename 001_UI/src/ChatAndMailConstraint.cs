using System.Collections;

/// <summary>
/// The limits the server sets on chat and mail, read from the login reply.
/// </summary>
public class ChatAndMailConstraint
{
    private static ChatAndMailConstraint _instance;

    public static ChatAndMailConstraint Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new ChatAndMailConstraint();
            }
            return _instance;
        }
    }

    public Hashtable Constraints { get; private set; }

    public void Decode(Hashtable preload)
    {
        Constraints = preload["chat_mail_constraint"] as Hashtable;
    }
}
