using System.Collections;

/// <summary>
/// The server's feature switches ("is_ava", "video_switch"...), from the login data's
/// func_switch table. A switch the server did not send is off.
/// </summary>
public class SwitchManager
{
    private static SwitchManager _instance;

    public static SwitchManager Instance
    {
        get
        {
            if (_instance == null)
                _instance = new SwitchManager();
            return _instance;
        }
    }

    private readonly Hashtable _switches = new Hashtable();

    public void Append(Hashtable switches)
    {
        if (switches == null)
            return;
        foreach (DictionaryEntry entry in switches)
            _switches[entry.Key.ToString()] = entry.Value;
    }

    public bool GetSwitch(string key)
    {
        object value = _switches[key];
        if (value == null)
            return false;
        if (value is bool)
            return (bool)value;
        string text = value.ToString();
        long number;
        if (long.TryParse(text, out number))
            return number != 0;
        return text.ToLower() == "true";
    }
}
