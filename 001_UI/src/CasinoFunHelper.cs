using System;
using System.Collections;
using System.Collections.Generic;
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

    private List<KeyValuePair<int, List<long>>> _jackpotFakeSavedData;

    /// <summary>What the idle reels of the crystal ball show: a run without a win, made once.</summary>
    public List<KeyValuePair<int, List<long>>> JackpotFakeSavedData
    {
        get
        {
            if (_jackpotFakeSavedData == null)
            {
                _jackpotFakeSavedData = ConfigManager.inst.DB_CasinoJackpot.GetJackpotData(0, 0);
            }
            return _jackpotFakeSavedData;
        }
    }

    /// <summary>
    /// Plays the crystal ball with jackpot coins ("other") or gold ("gold"): "jackpot:gamble" answers the win type
    /// (0 none, 1 the item, 2 five of it, 3 the jackpot) and the item won; a reply that carries the jackpot's data
    /// (a jackpot win) goes to JackpotPayload.
    /// </summary>
    public void GambleJackpot(string betType, Action<long, long> onWinTypeEventReceived)
    {
        Hashtable param = new Hashtable();
        param["type"] = betType;
        MessageHub.inst.GetPortByAction("jackpot:gamble").SendRequest(param, (bool ret, object data) =>
        {
            Hashtable payload = data as Hashtable;
            if (!ret || payload == null)
            {
                return;
            }
            if (payload.ContainsKey("type"))
            {
                JackpotPayload.Instance.Decode(payload);
            }
            long winType = Utils.TryParseLong(payload, "win_type", 0);
            long rewardId = Utils.TryParseLong(payload, "reward_id", 0);
            if (onWinTypeEventReceived != null)
            {
                onWinTypeEventReceived(winType, rewardId);
            }
        }, true);
    }
}
