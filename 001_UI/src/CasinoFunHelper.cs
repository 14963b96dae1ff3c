using System.Collections;
using UI;

/// <summary>
/// The tavern's games: the prophet's roulette (a free spin waits once "free_spin_time" of
/// "casino:getInfo" has passed) and the crystal ball (jackpot); opens their scenes.
/// </summary>
public class CasinoFunHelper
{
    private static CasinoFunHelper _instance;

    public static CasinoFunHelper Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new CasinoFunHelper();
            }
            return _instance;
        }
    }

    public long freeSpinTime;

    public void Decode(Hashtable data)
    {
        freeSpinTime = Utils.TryParseLong(data, "free_spin_time", freeSpinTime);
    }

    public bool isFreeSpinRoulette()
    {
        return freeSpinTime > 0 && freeSpinTime <= NetServerTime.inst.ServerTimestamp;
    }

    public void ShowFirstCasinoScene()
    {
        UIManager.inst.OpenDlg("Casino/CasinoDlg");
    }

    public void ShowJackpotScene()
    {
        UIManager.inst.OpenDlg("Jackpot/JackpotDlg");
    }
}
