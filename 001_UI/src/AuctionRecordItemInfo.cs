using System.Collections;
using DB;

/// <summary>
/// One won lot of the auction hall's records: the item (or artifact), how many, the winning price,
/// when it was won and by whom.
/// </summary>
public class AuctionRecordItemInfo
{
    public long itemId;
    public long itemArtifactId;
    public long itemCount;
    public long itemWinPrice;
    public long itemWinTime;
    public string winerName = string.Empty;

    public bool IsArtifact
    {
        get { return itemArtifactId > 0; }
    }

    public void Decode(Hashtable data)
    {
        if (data == null)
            return;
        DatabaseTools.UpdateData(data, "item_id", ref itemId);
        DatabaseTools.UpdateData(data, "artifact_id", ref itemArtifactId);
        DatabaseTools.UpdateData(data, "amount", ref itemCount);
        DatabaseTools.UpdateData(data, "price", ref itemWinPrice);
        DatabaseTools.UpdateData(data, "win_time", ref itemWinTime);
        DatabaseTools.UpdateData(data, "winner_name", ref winerName);
    }
}
