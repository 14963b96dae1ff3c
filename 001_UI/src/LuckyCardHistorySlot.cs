/*
 * One item cell in the lucky card history grid, filled through SetData with a PoolCardData. A
 * multiplier card shows a multiplier icon and hides the count; any other card shows the item icon
 * and count. The step label and collected mark appear only for a positive step. Pressing or
 * clicking a card with an item id above zero shows its item tip, and releasing hides it.
 */
using UnityEngine;
using DB;

public class LuckyCardHistorySlot : TemplateBaseUI
{
    [SerializeField]
    private UITexture _textureItem;
    [SerializeField]
    private UILabel _labelItemCount;
    [SerializeField]
    private GameObject _objSuperEffect;

    [SerializeField]
    private GameObject _objCollected;
    [SerializeField]
    private UILabel _labelStep;

    private IapLuckyCardData.PoolCardData _poolCardData;

    public override void SetData(int index, object data)
    {
        base.SetData(index, data);

        // Data of another type becomes null, and UpdateUI then leaves the previous visuals.
        _poolCardData = data as IapLuckyCardData.PoolCardData;

        UpdateUI();
    }

    public override void ClearData()
    {
        base.ClearData();
    }

    private void UpdateUI()
    {
        if (_poolCardData == null)
        {
            return;
        }

        _labelStep.text = Utils.XLAT("fate_casino_rewards_step_num", "0", _poolCardData.Step.ToString());
        if (_poolCardData.IsMultiplier)
        {
            // The icon name comes from the value. Example: value 2 gives
            // "Texture/ItemIcons/icon_casino_2x".
            BuilderFactory.Instance.HandyBuild(_textureItem, "Texture/ItemIcons/icon_casino_" + _poolCardData.Value + "x", null, true);
            NGUITools.SetActive(_labelItemCount.transform.parent.gameObject, false);
        }
        else
        {
            ItemStaticInfo itemInfo = ConfigManager.inst.DB_Items.GetItem(_poolCardData.ItemId);
            // Unknown item ids keep the previous icon and count.
            if (itemInfo != null)
            {
                BuilderFactory.Instance.HandyBuild(_textureItem, itemInfo.ImagePath, null, true);
                _labelItemCount.text = _poolCardData.Value.ToString();
                NGUITools.SetActive(_labelItemCount.transform.parent.gameObject, true);
            }
        }

        // A step of zero or less marks an uncollected card.
        NGUITools.SetActive(_objCollected, _poolCardData.Step > 0);
        NGUITools.SetActive(_labelStep.transform.parent.gameObject, _poolCardData.Step > 0);

        // Index is passed 1-based to IsBestItem.
        NGUITools.SetActive(_objSuperEffect, LuckyCardManager.Instance.IsBestItem(Index + 1));
    }

    public void OnPressHandler()
    {
        // Tips are shown only for cards with an item id above zero.
        if (_poolCardData != null && _poolCardData.ItemId > 0)
        {
            Utils.DelayShowTip(_poolCardData.ItemId, this.transform, 0, 0);
        }
    }

    public void OnReleaseHandler()
    {
        Utils.StopShowItemTip();
    }
    
    public void OnClickHandler()
    {
        if (_poolCardData != null && _poolCardData.ItemId > 0)
        {
            Utils.ShowItemTip(_poolCardData.ItemId, this.transform, 0, 0);
        }
    }
}
