/*
 * Draws one slot in one of three looks chosen by SetData: locked, unlocked and empty, or holding
 * an item. The slot's config row is looked up by position and kept with the item ID for callers to
 * read, and Dispose clears both. Init hides the notify marker, and SetData shows it only on an
 * unlocked slot the manager reports as having news.
 */
using UnityEngine;

/// <summary>
/// One slot around the goddess on the avalon artifact screen: locked (with the stronghold level
/// it needs), empty (its type's icon and name) or holding an artifact (its picture and name).
/// </summary>
public class AvalonArtifactSlotComponent : MonoBehaviour
{
    public UISprite SpriteIcon;
    public UITexture TexItemIcon;
    public UILabel LabelName;
    public GameObject GoLocked;
    public GameObject GoNotify;

    public AvalonArtifactSlotInfo SlotInfo { get; private set; }

    public long ItemID { get; private set; }

    public void Init()
    {
        Utils.SetActive(GoNotify, false);
    }

    public void Dispose()
    {
        SlotInfo = null;
        ItemID = 0;
    }

    public void SetData(long pos, long itemID)
    {
        SlotInfo = ConfigManager.inst.DB_AvalonArtifactSlot.GetInfoBySlotID(pos);
        ItemID = itemID;
        AvalonArtifactManager manager = AvalonArtifactManager.Instance;
        bool unlocked = manager.IsSlotUnlocked(pos);
        // An item ID on a locked slot is ignored: the slot counts as equipped only when it is
        // unlocked and the ID is positive, so a locked slot keeps the type icon.
        bool equipped = unlocked && itemID > 0;
        Utils.SetActive(GoLocked, !unlocked);
        Utils.SetActive(SpriteIcon.gameObject, !equipped);
        Utils.SetActive(TexItemIcon.gameObject, equipped);
        if (equipped)
        {
            ItemStaticInfo info = ConfigManager.inst.DB_Items.GetItem(itemID);
            BuilderFactory.Instance.HandyBuild(TexItemIcon, info.ImagePath, null);
            LabelName.text = info.LocName;
            LabelName.color = EquipmentManager.Instance.GetColorWithQuality(info.Quality);
        }
        else if (SlotInfo != null)
        {
            SpriteIcon.spriteName = manager.GetSlotIcon(SlotInfo.slotType);
            // A locked slot names the stronghold level it needs in place of the type name.
            LabelName.text = unlocked ? manager.GetSlotName(SlotInfo.slotType)
                : Utils.XLAT("stronghold_level_unlock", "0", SlotInfo.needStrongholdLevel.ToString());
        }
        Utils.SetActive(GoNotify, unlocked && manager.HasArtifactsNotify(pos, itemID));
    }
}
