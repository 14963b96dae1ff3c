using System;
using System.Collections;

/// <summary>Using one of an item the player holds: Create for the item, then UseItem asks the server ("item" use, through ItemBag).</summary>
public class ItemBaseUse
{
    public long ItemInternalId { get; private set; }
    public bool Confirm { get; private set; }

    public static ItemBaseUse Create(long itemInternalId, bool confirm)
    {
        ItemBaseUse use = new ItemBaseUse();
        use.ItemInternalId = itemInternalId;
        use.Confirm = confirm;
        return use;
    }

    public void UseItem(Action<bool, object> callback)
    {
        ItemBag.Instance.UseItem(ItemInternalId, 1, null, callback);
    }
}
