/// <summary>
/// The barracks' training state.
/// </summary>
public class BarracksManager
{
    private static BarracksManager _instance;

    public static BarracksManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new BarracksManager();
            }
            return _instance;
        }
    }

    public bool IsUpgradeTroopOpen;
}
