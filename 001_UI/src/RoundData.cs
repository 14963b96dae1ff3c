/// <summary>
/// One round (phase) of a contest whose rewards are shown: its key, sent as the "phase" of the
/// reward requests, and its name.
/// </summary>
public class RoundData
{
    public string Key;
    public string RoundName;
}
