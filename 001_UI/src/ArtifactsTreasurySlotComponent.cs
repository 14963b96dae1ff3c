/*
 * Shows one artifact slot as locked or unlocked, and as empty or equipped. The static Current
 * points to the selected slot and is shared by all instances. Select clears the old selection
 * mark, marks this slot and reports the slot ID, with whether the selection came from a click, to
 * the owner's callback. A static map turns quality levels 0 to 7 into frame colors.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ArtifactsTreasurySlotComponent : MonoBehaviour
{
    /// <summary>
    /// Shared by every slot; ArtifactsTreasurySlotView.Dispose resets it to null.
    /// </summary>
    public static ArtifactsTreasurySlotComponent Current = null;

    [SerializeField] private UISprite _spriteIcon;
    [SerializeField] private GameObject _goSelected;

    [Header("Locked")]
    [SerializeField] private GameObject _goLocked;
    [SerializeField] private UILabel _labelLocked;
    [SerializeField] private UILabel _labelType;

    [Header("Unlocked")]
    [SerializeField] private GameObject _goUnlocked;
    [SerializeField] private UITexture _texItemIcon;
    [SerializeField] private UISprite _spriteFrame;
    [SerializeField] private UILabel _labelName;
    [SerializeField] private GameObject _goNotify;

    private Action<long, bool> _callbackSelect;

    public AvalonArtifactSlotInfo SlotInfo { get; private set; }

	/// <summary>
	/// itemID is the equipped item for this slot, or 0 when the slot is empty.
	/// </summary>
	public void SetData(AvalonArtifactSlotInfo slotInfo, long itemID, Action<long, bool> callbackSelect)
    {
        _callbackSelect = callbackSelect;

        SlotInfo = slotInfo;

        // Pooled objects are reused, so the mark is cleared here; only Select turns it back on.
        Utils.SetActive(_goSelected, false);

        bool isUnlocked = AvalonArtifactManager.Instance.IsSlotUnlocked(slotInfo.slotID);
        Utils.SetActive(_goLocked, !isUnlocked);
        Utils.SetActive(_goUnlocked, isUnlocked);
        if (isUnlocked)
        {
            // Any positive item ID counts as equipped and swaps the slot-type sprite for the
            // item's icon.
            bool equipped = (itemID > 0);
            Utils.SetActive(_spriteIcon.gameObject, !equipped);
            Utils.SetActive(_texItemIcon.gameObject, equipped);
            if (equipped)
            {
                ItemStaticInfo info = ConfigManager.inst.DB_Items.GetItem(itemID);
                BuilderFactory.Instance.HandyBuild(_texItemIcon, info.ImagePath, null);
                _labelName.text = info.LocName;
                // The name color comes from EquipmentManager, while the frame color comes from
                // this class's own map.
                _labelName.color = EquipmentManager.Instance.GetColorWithQuality(info.Quality);
                _spriteFrame.color = GetColorWithQuality(info.Quality);
            }
            else
            {
                _spriteIcon.spriteName = "icon_artifacts_type_" + slotInfo.slotType.ToString();
                _labelName.text = AvalonArtifactManager.Instance.GetSlotName(slotInfo.slotType);
                _labelName.color = Utils.GetColorFromHex(0xD4D4D4FF);
                _spriteFrame.color = Color.white;
            }

            Utils.SetActive(_goNotify, AvalonArtifactManager.Instance.HasArtifactsNotify(slotInfo.slotID, itemID));
        }
        else
        {
            Utils.SetActive(_spriteIcon.gameObject, true);
            Utils.SetActive(_texItemIcon.gameObject, false);
            _spriteIcon.spriteName = "icon_artifacts_type_" + slotInfo.slotType.ToString();
            // The locked label passes "0" and the slot's required stronghold level into the
            // translated text.
            _labelLocked.text = Utils.XLAT("stronghold_level_unlock", "0", slotInfo.needStrongholdLevel.ToString());
            _labelType.text = AvalonArtifactManager.Instance.GetSlotName(slotInfo.slotType);
            _spriteFrame.color = Color.white;
        }
    }

    public void OnSlotSelected()
    {
        Select(true);
    }

    public void Select(bool click)
    {
        // Only one selection mark is visible at a time: the old slot's mark is turned off before
        // this one is marked.
        if (Current != null && Current != this)
        {
            Utils.SetActive(Current._goSelected, false);
        }

        Current = this;
        Utils.SetActive(Current._goSelected, true);

        // click is true when the slot was tapped and false when ArtifactsTreasurySlotView selects
        // it in code.
        if (_callbackSelect != null)
        {
            _callbackSelect(SlotInfo.slotID, click);
        }
    }

    public static Color QUALITY_0 = Utils.GetColorFromHex(0xE8E8E8);
    public static Color QUALITY_1 = Utils.GetColorFromHex(0x59D429);
    public static Color QUALITY_2 = Utils.GetColorFromHex(0x5BB1FB);
    public static Color QUALITY_3 = Utils.GetColorFromHex(0xBD72FF);
    public static Color QUALITY_4 = Utils.GetColorFromHex(0xFF8413);
    public static Color QUALITY_5 = Utils.GetColorFromHex(0xFFD14D);
    public static Color QUALITY_6 = Utils.GetColorFromHex(0x8A0009);
    public static Color QUALITY_7 = Utils.GetColorFromHex(0xFF522B);

    public static Dictionary<int, Color> QULITY_COLOR_MAP = new Dictionary<int, Color>()
        {
            { 0,  QUALITY_0},
            { 1,  QUALITY_1},
            { 2,  QUALITY_2},
            { 3,  QUALITY_3},
            { 4,  QUALITY_4},
            { 5,  QUALITY_5},
            { 6,  QUALITY_6},
            { 7,  QUALITY_7},
        };

    /// <summary>
    /// Qualities without an entry, such as 9 or -1, fall back to white.
    /// </summary>
    public Color GetColorWithQuality(int quality)
    {
        if (QULITY_COLOR_MAP.ContainsKey(quality))
        {
            return QULITY_COLOR_MAP[quality];
        }
        else
        {
            return Color.white;
        }
    }
}
