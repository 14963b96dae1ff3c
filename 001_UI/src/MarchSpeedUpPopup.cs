/*
 * Shows how long a march has left and which march speed-up items the player holds, then spends one
 * of the first held item on that march. OnCreate hooks the use button once. OnShow reads the march
 * from its Parameter, fills both labels and picks the item. OnUseClick sends the use with the
 * march's id and owner, then closes the popup.
 */
using System.Collections;
using System.Collections.Generic;
using DB;
using UI;

/// <summary>
/// Speeds a march up with a march speed-up item: shows the march's time left and the speed-up items the
/// player holds; the use button uses the first of them on the march and closes the popup.
/// </summary>
public class MarchSpeedUpPopup : Popup
{
    public class Parameter : PopupParameter
    {
        public MarchData marchData;
    }

    public UILabel timeLeft;
    public UILabel items;
    public UIButton useButton;

    private MarchData _marchData;
    private ItemStaticInfo _item;

    public override void OnCreate(UIParameter orgParam = null)
    {
        base.OnCreate(orgParam);
        EventDelegate.Add(useButton.onClick, OnUseClick);
    }

    public override void OnShow(UIParameter orgParam = null)
    {
        base.OnShow(orgParam);
        Parameter param = orgParam as Parameter;
        _marchData = param == null ? null : param.marchData;
        // A missing march gives 0 left; an overdue march is clamped to 0 before formatting, e.g.
        // end 1000 and server time 1060 give -60, shown as 0.
        long left = _marchData == null ? 0 : _marchData.endTime - NetServerTime.inst.ServerTimestamp;
        timeLeft.text = Utils.FormatTime((int)(left > 0 ? left : 0), false, false, true);

        // Cleared so a reshown popup does not keep the last pick; the first held item in list
        // order becomes _item, and items with a count of 0 or less are skipped and not listed.
        _item = null;
        List<string> lines = new List<string>();
        List<ItemStaticInfo> speedItems = ConfigManager.inst.DB_Items.GetItemListByType(ItemBag.ItemType.marchspeed);
        for (int i = 0; i < speedItems.Count; i++)
        {
            long count = ItemBag.Instance.GetItemCount(speedItems[i].internalId);
            if (count <= 0)
                continue;
            if (_item == null)
                _item = speedItems[i];
            lines.Add(string.Format("{0} x{1}", Utils.XLAT(speedItems[i].Loc_Name_Id), count));
        }
        items.text = string.Join("\n", lines.ToArray());
        // With no held item or no march the button is off, and OnUseClick checks the same again.
        useButton.isEnabled = _item != null && _marchData != null;
    }

    public void OnUseClick()
    {
        if (_item == null || _marchData == null)
            return;
        Hashtable extra = new Hashtable();
        extra["march_id"] = _marchData.marchId;
        extra["march_owner_uid"] = _marchData.ownerUid;
        // Exactly one item is used per click.
        ItemBag.Instance.UseItem(_item.internalId, 1, extra, null);
        UIManager.inst.ClosePopup(ID);
    }

    public void OnCloseClick()
    {
        UIManager.inst.ClosePopup(ID);
    }
}
