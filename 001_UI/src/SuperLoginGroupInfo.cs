/// <summary>
/// A super login group (one sign-in calendar), keyed by its id, e.g. "super_log_in_anniversary_3".
/// </summary>
public class SuperLoginGroupInfo : BaseInfo
{
    [Config(Name = "name")]
    public string name;
}
