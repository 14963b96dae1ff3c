/// <summary>
/// The tavern wheel event as the login data gives it (open_tavern_wheel): whether it is open, its
/// group and its end time.
/// </summary>
public class RoulettePayload
{
    private static RoulettePayload _instance;

    public static RoulettePayload Instance
    {
        get
        {
            if (_instance == null)
                _instance = new RoulettePayload();
            return _instance;
        }
    }

    public bool IsOpen;
    public long GroupId;
    public long EndTime;
}
