/*
 * Formats one wish record line with the time since the wish, taken as server now minus the record
 * timestamp, plus the item's localized name and amount. A wish 90 minutes ago shows 0 days, 1
 * hour, 30 minutes. The jackpot uses its own text key.
 */
using UnityEngine;

public class FortuneHeraldWishHistoryItem : MonoBehaviour
{
    public UILabel label;

    public void SetData(long internalId,long timeStamp,long value,bool bigReward)
    {
        System.TimeSpan time = Utils.ServerTime2DateTime(NetServerTime.inst.ServerTimestamp) - Utils.ServerTime2DateTime(timeStamp);
        ItemStaticInfo info = ConfigManager.inst.DB_Items.GetItem(internalId);
        if (bigReward)
        {
            label.text = string.Format(Utils.XLAT("toast_event_herald_fortune_reward_record_jackpot"), time.Days, time.Hours, time.Minutes, info.LocName, value);
        }
        else
        {
            label.text = string.Format(Utils.XLAT("toast_event_herald_fortune_reward_record"), time.Days, time.Hours, time.Minutes, info.LocName, value);
        }
    }
}
