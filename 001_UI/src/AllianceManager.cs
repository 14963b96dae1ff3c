using System;
using DB;

/// <summary>
/// Tells the game when the player joins or leaves an alliance: watches the player's user row
/// and raises onJoin when its alliance_id turns from 0 to an alliance, onLeave when it turns back.
/// </summary>
public class AllianceManager
{
    private static AllianceManager _instance;

    public static AllianceManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new AllianceManager();
            }
            return _instance;
        }
    }

    public event Action onJoin;
    public event Action onLeave;

    private long _allianceId;

    private AllianceManager()
    {
        _allianceId = PlayerData.inst.allianceId;
        DBManager.inst.DB_User.onDataChanged += OnUserDataChanged;
    }

    private void OnUserDataChanged(long uid)
    {
        if (uid != PlayerData.inst.uid)
            return;
        long allianceId = PlayerData.inst.allianceId;
        if (allianceId == _allianceId)
            return;
        long before = _allianceId;
        _allianceId = allianceId;
        if (before == 0 && onJoin != null)
        {
            onJoin();
        }
        else if (allianceId == 0 && onLeave != null)
        {
            onLeave();
        }
    }
}
