/*
 * One tile in the dismantle pick grid. SetData stores the item ID and the dialog's callback, then
 * fills the icon, quality frame, level, free count and selected mark. OnSelected passes the stored
 * item ID back to the dialog, which opens the count popup. The press, release and click handlers
 * show or stop the item tip at this tile.
 */
using UnityEngine;
using System;
using UI;

public class ArtifactsTreasuryDismantlePickComponent : MonoBehaviour
{
    [SerializeField] private UITexture _texIcon;
    [SerializeField] private UITexture _texFrame;
    [SerializeField] private UILabel _labelLevel;
    [SerializeField] private UILabel _labelCount;
    [SerializeField] private GameObject _goSelected;

    private long _itemID;
    private Action<long> _callbackSelected;

    public void SetData(long itemID, long count, bool selected, Action<long> callbackSelected)
    {
        _itemID = itemID;
        _callbackSelected = callbackSelected;

        ItemStaticInfo info = ConfigManager.inst.DB_Items.GetItem(itemID);
        AvalonArtifactInfo artifactInfo = ConfigManager.inst.DB_AvalonArtifact.GetInfoByItemID(itemID);
        BuilderFactory.Instance.HandyBuild(_texIcon, info.ImagePath, null);
        BuilderFactory.Instance.HandyBuild(_texFrame, info.QualityImagePath, null);
        _labelLevel.text = artifactInfo.Level.ToString();
        _labelCount.text = count.ToString();
        Utils.SetActive(_goSelected, selected);
    }

    public void OnSelected()
    {
        // A tile that has not yet received SetData has no callback, so selecting it does nothing.
        if (_callbackSelected != null)
        {
            _callbackSelected(_itemID);
        }
    }

    #region Handler

    public void OnPressHandler()
    {
        Utils.DelayShowTip(_itemID, transform, 0, 0, 0);
    }

    public void OnReleaseHandler()
    {
        Utils.StopShowItemTip();
    }

    public void OnClickHandler()
    {
        Utils.ShowItemTip(_itemID, transform, 0, 0, 0);
    }

    #endregion
}
