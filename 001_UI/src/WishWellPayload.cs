using System;
using System.Collections;

/// <summary>
/// The wish well's state from "Wishing:loadData": the gems waiting to be collected. Decode keeps
/// them and tells onWishWellDataUpdated.
/// </summary>
public class WishWellPayload
{
    private static WishWellPayload _instance;

    public static WishWellPayload Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new WishWellPayload();
            }
            return _instance;
        }
    }

    public int gems;

    public event Action onWishWellDataUpdated;

    public void Decode(object data)
    {
        Hashtable ht = data as Hashtable;
        if (ht == null)
            return;
        int value = 0;
        if (ht.ContainsKey("gems") && ht["gems"] != null)
            int.TryParse(ht["gems"].ToString(), out value);
        gems = value;
        if (onWishWellDataUpdated != null)
            onWishWellDataUpdated();
    }
}
