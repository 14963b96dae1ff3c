/*
 * Reads one building's state from a server hashtable: troop capacity, owner uid, and a map from
 * player uid to march id. It also sums the troops of every march in that map that is not the
 * owner's, looking each march up in DB_March. Decode must run before Marchs or
 * CurrentTroopsCountExcludeLeader is read, because _marchs stays null until then.
 */
using System.Collections;
using System.Collections.Generic;
using DB;

public class Alliance1v1BuildingData
{
    private long _troopCapacity;
    private long _ownerUID;
    private Dictionary<long, long> _marchs;

    public long TroopCapacity
    {
        get
        {
            return _troopCapacity;
        }
    }

    public long OwnerUID
    {
        get
        {
            return _ownerUID;
        }
    }

    public Dictionary<long, long> Marchs
    { 
        get
        {
            return _marchs;
        }
    }
    
    public void Decode(Hashtable data)
    {
        if (data == null)
            return;        
        
        // Each value is reset to zero before it is read, so a key missing from this payload does
        // not keep the value from an earlier decode.
        _troopCapacity = 0;
        DatabaseTools.UpdateData(data, "capacity", ref _troopCapacity);

        _ownerUID = 0;
        DatabaseTools.UpdateData(data, "owner_uid", ref _ownerUID);

        Hashtable troops = null;
        DatabaseTools.UpdateData(data, "troops", ref troops);
        // A new dictionary is built on every decode, which drops all marches from the previous
        // payload.
        _marchs = new Dictionary<long, long>();
        // A missing "troops" entry leaves troops null and the march list empty.
        if (troops != null)
        foreach(var key in troops.Keys)
        {
            long uid = 0;
            DatabaseTools.UpdateData(key.ToString(), ref uid);
            long marchID = 0;
            DatabaseTools.UpdateData(troops[key].ToString(), ref marchID);
            // An entry is kept only when both the key and the value parse to a positive number.
            // For example, key "123" with value "0" is dropped.
            if(uid > 0 && marchID > 0)
            {
                _marchs.Add(uid, marchID);
            }
        }
    }
    
    /// <summary>
    /// Current troop count, excluding the marches of the building's owner.
    /// </summary>
    /// <value>The current troops count exclude leader.</value>
    public long CurrentTroopsCountExcludeLeader
    { 
        get
        {
            long total = 0;
            foreach(var marchID in Marchs.Values)
            {
                // A march id with no record in DB_March adds nothing. Of the rest, only marches
                // whose ownerUid differs from _ownerUID are counted.
                MarchData marchData = DBManager.inst.DB_March.Get(marchID);
                if(marchData != null)
                {
                    if(marchData.ownerUid != _ownerUID)
                    {
                        total += marchData.troopsInfo.totalCount;
                    }
                }
            } 
            return total;
        }        
    }

}
