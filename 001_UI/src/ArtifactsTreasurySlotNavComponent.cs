/*
 * A nav tab for one slot type, set in the inspector. SetData uses the first configured slot of
 * that type for the icon and shows the notify mark if any slot of that type reports a notify.
 */
using UnityEngine;
using System.Collections.Generic;

public class ArtifactsTreasurySlotNavComponent : MonoBehaviour
{
    [SerializeField] private UISprite _spriteIcon;
    [SerializeField] private GameObject _goNotify;
    [SerializeField] private long _slotType;

    public long SlotType
    {
        get
        {
            return _slotType;
        }
    }

    public void SetData()
    {
        List<AvalonArtifactSlotInfo> slotInfoList = ConfigManager.inst.DB_AvalonArtifactSlot.GetInfoBySlotType(_slotType);
        // If no slot of this type is configured, the icon keeps its old sprite.
        if (slotInfoList != null && slotInfoList.Count > 0)
        {
            AvalonArtifactSlotInfo info = slotInfoList[0];
            _spriteIcon.spriteName = "icon_artifacts_type_" + info.slotType.ToString();
        }

        Utils.SetActive(_goNotify, this.HasNotify());
    }

    private bool HasNotify()
    {
        // Checks every configured slot and ORs together the results for those of this tab's type.
        bool hasNotify = false;

        Dictionary<long, long> artifacts = PlayerData.inst.playerCityData.ArtifactsDic;
        List<long> allSlotIDs = ConfigManager.inst.DB_AvalonArtifactSlot.GetAllSlotID();
        for (int i = 0; i < allSlotIDs.Count; ++i)
        {
            long slotID = allSlotIDs[i];
            long itemID = 0;
            // A slot missing from the player's artifact map leaves itemID at 0, so it is checked
            // as empty.
            artifacts.TryGetValue(slotID, out itemID);
            AvalonArtifactSlotInfo info = ConfigManager.inst.DB_AvalonArtifactSlot.GetInfoBySlotID(slotID);
            if (info.slotType == _slotType)
            {
                hasNotify |= AvalonArtifactManager.Instance.HasArtifactsNotify(slotID, itemID);
            }
        }
        return hasNotify;
    }
}
