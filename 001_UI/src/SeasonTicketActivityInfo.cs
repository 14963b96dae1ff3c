/*
 * Holds the season ticket activity settings received from the server. Decode copies each known
 * field out of a Hashtable through DatabaseTools.UpdateData and ORs together whether any field
 * changed. It then turns the raw status number into the Statue enum and clears the manager's
 * SeasonTicketAllFirst flag on every non-null decode.
 */
using System.Collections;

public class SeasonTicketActivityInfo
{
    public enum Statue : int
    {
        UnOpen = 0,
        Open = 1,
        Show = 2,
        Done = 3,
        Close = 4,
    }
    public long cityLevelLimit;

    public long endTime;

    public long everyFte;

    public long firstFte;

    public long id;

    public long seasonId;

    public long startTime;

    public long showTime;

    public Statue statue;

    public long level;
    public long tipCount;

    private long _statue;

	public bool Decode(Hashtable data)
	{
		if (data == null)
		{
			return false;
		}

		var dirty = false;
		dirty |= DB.DatabaseTools.UpdateData(data, "city_level_limit", ref cityLevelLimit);
		dirty |= DB.DatabaseTools.UpdateData(data, "end_time", ref endTime);
		dirty |= DB.DatabaseTools.UpdateData(data, "every_fte", ref everyFte);
		dirty |= DB.DatabaseTools.UpdateData(data, "first_fte", ref firstFte);
		dirty |= DB.DatabaseTools.UpdateData(data, "id", ref id);
		dirty |= DB.DatabaseTools.UpdateData(data, "season_id", ref seasonId);
		dirty |= DB.DatabaseTools.UpdateData(data, "start_time", ref startTime);
		dirty |= DB.DatabaseTools.UpdateData(data, "show_time", ref showTime);

		dirty |= DB.DatabaseTools.UpdateData(data, "status", ref _statue);

	    dirty |= DB.DatabaseTools.UpdateData(data, "user_level", ref level);
	    dirty |= DB.DatabaseTools.UpdateData(data, "user_tip_count", ref tipCount);
        
        // The status is decoded into the long _statue and only then cast, so a raw value outside 0
        // to 4 still casts without error, giving an unnamed Statue value.
        statue = (Statue)_statue;
        
        //turorial use
        SeasonTicketManager.Instance.SeasonTicketAllFirst = false;

		return dirty;
	}
}
