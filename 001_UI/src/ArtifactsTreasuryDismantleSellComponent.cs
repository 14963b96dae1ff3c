/*
 * One tile in the dismantle sell grid, showing a selected artifact's icon, quality frame and
 * chosen count. OnRemoveClicked passes the item ID to the dialog's callback, which drops the item
 * from the selection and rebuilds both grids. The press, release and click handlers show or stop
 * the item tip.
 */
using UnityEngine;
using System;

public class ArtifactsTreasuryDismantleSellComponent : MonoBehaviour
{
    [SerializeField] private UITexture _texIcon;
    [SerializeField] private UITexture _texFrame;
    [SerializeField] private UILabel _labelCount;

    private long _itemID;
    private Action<long> _callbackRemove;

    public void SetData(long itemID, long count, Action<long> callbackRemove)
    {
        _itemID = itemID;
        _callbackRemove = callbackRemove;

        ItemStaticInfo info = ConfigManager.inst.DB_Items.GetItem(itemID);
        BuilderFactory.Instance.HandyBuild(_texIcon, info.ImagePath, null);
        BuilderFactory.Instance.HandyBuild(_texFrame, info.QualityImagePath, null);
        _labelCount.text = count.ToString();
    }

    public void OnRemoveClicked()
    {
        // A tile that has not yet received SetData has no callback, so the click does nothing.
        if (_callbackRemove != null)
        {
            _callbackRemove(_itemID);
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
