/*
 * One alliance row showing the rank, the alliance name with a ".k" world suffix, the symbol, the
 * leader and the occupation time. SetData subscribes to the per-second tick, and ClearData
 * unsubscribes and resets the counter. While a war is running and this row's alliance is the
 * current occupier, its time label counts up every second.
 */
using UnityEngine;

public class KingdomWarRankSlot : MonoBehaviour
{
    [SerializeField] UILabel _labelAllianceName;
    [SerializeField] AllianceSymbol _allianceSymbol;
    [SerializeField] UILabel _labelPlayerName;
    [SerializeField] UILabel _labelOccupyTime;
    [SerializeField] UILabel _labelRank;

    WonderUtils.WonderWarOccupyTimeRankData _rankData;
    WonderUtils.WonderWarOccupyAllianceData _data;

    int _rank;
    long _timer;

    public void SetData(int rank, WonderUtils.WonderWarOccupyTimeRankData rankData, WonderUtils.WonderWarOccupyAllianceData data)
    {
        _data = data;
        _rankData = rankData;
        _rank = rank;
        AddEventHandler();
        UpdateUI();
        OnSecond(0);
    }

    public void ClearData()
    {
        RemoveEventHandler();
        _timer = 0;
    }

    private void UpdateUI()
    {
        // Rank 0, which KingdomWarRankSlotEx passes, leaves the rank label untouched.
        if(_rank > 0)
        {
            _labelRank.text = _rank.ToString();
        }
        // World 12 yields "<name>.k12".
        _labelAllianceName.text = _data.AllianceName + string.Format(".k{0}", _data.worldId);
        _allianceSymbol.SetSymbols(_data.allianceSymbol);
        _labelPlayerName.text = _data.leaderName;
        _labelOccupyTime.text = _data.OccupyTimeDescription;
    }

    private void OnSecond(int time)
    {
        // The current occupier is matched by alliance name.
        if (_rankData.curOccupyAllianceData != null &&
            _rankData.curOccupyAllianceData.AllianceName == _data.AllianceName)
        {
            if (_rankData.underWar)
            {
                // Counts up from allDuration; _timer increments after use, so the first tick shows
                // allDuration itself.
                _labelOccupyTime.text = Utils.FormatTime(_data.allDuration + _timer++, true, false, true);
            }
            else
            {
                _labelOccupyTime.text = _data.OccupyTimeDescription;
            }
        }
        else
        {
            _labelOccupyTime.text = _data.OccupyTimeDescription;
        }
    }

    private void AddEventHandler()
    {
        // Removing first keeps repeated SetData calls from subscribing twice.
        Oscillator.Instance.secondEvent -= this.OnSecond;
        Oscillator.Instance.secondEvent += this.OnSecond;
    }

    private void RemoveEventHandler()
    {
        // Skips unsubscribing when Oscillator reports it is not available.
        if(Oscillator.IsAvailable)
        {
            Oscillator.Instance.secondEvent -= this.OnSecond;
        }
    }
}
