using System;
using UnityEngine;

/// <summary>
/// The emblem place of one skill bar slot: locked, empty (its emblem type's sprite) or holding an
/// emblem (its picture and frame). A click reports the slot index.
/// </summary>
public class DragonEmblemSlot : MonoBehaviour
{
    public UITexture emblemIcon;
    public UITexture emblemFrame;
    public UISprite emptySprite;
    public GameObject lockObj;

    private int _slotIndex;
    private Action<int> _onClick;

    public void SetData(bool isLocked, int slotIndex, long skillId, Action<int> onClick)
    {
        _slotIndex = slotIndex;
        _onClick = onClick;
        AvalonArtifactManager manager = AvalonArtifactManager.GetInstance(AvalonType.Emblem);
        IHandbookInfo emblem = isLocked ? null : manager.GetEmblemInfoBySlot(slotIndex);
        NGUITools.SetActive(lockObj, isLocked);
        NGUITools.SetActive(emblemIcon.gameObject, emblem != null);
        NGUITools.SetActive(emptySprite.gameObject, !isLocked && emblem == null);
        if (emblem != null)
        {
            BuilderFactory.Instance.HandyBuild(emblemIcon, emblem.ItemInfo.ImagePath);
            BuilderFactory.Instance.HandyBuild(emblemFrame, emblem.ItemInfo.QualityImagePath);
        }
        else if (!isLocked)
        {
            emptySprite.spriteName = manager.GetSlotIcon(manager.GetSlotTypeByIndex(slotIndex + 1));
        }
    }

    public void OnClick()
    {
        if (_onClick != null)
            _onClick(_slotIndex);
    }
}
