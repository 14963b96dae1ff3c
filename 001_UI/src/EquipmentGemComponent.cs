/*
 * Renders one gem slot. Init resolves the gem config and its item from the wrapper in the
 * component data, then fills the background, icon, level and either an embedded label or the stack
 * count. It returns early, leaving the display unfilled, when the data, wrapper, gem config or
 * item is missing. Clicks are forwarded to OnSelectedHandler, and press and release show and hide
 * the item tip.
 */
using System;
using UnityEngine;

using DB;

public class EquipmentGemComponent : ComponentRenderBase
{
    public Action<EquipmentGemComponent> OnSelectedHandler;

    public UITexture icon;
    public UILabel level;
    public UILabel amount;
    public GameObject selected;

	public GemDataWrapper gemDataWrapper;
    private long _itemId;

	public UITexture bacgourd;

    public override void Init()
    {
		// Selection is cleared on every Init, so a reused row starts unselected.
		Select = false;
		var gemData = data as EquipmentGemComponentData;
		if (gemData == null)
		{
			return;
		}

		gemDataWrapper = gemData.dataWrapper;

		if (gemDataWrapper == null)
		{
			return;
		}

		var configId = gemDataWrapper.GemData.ConfigId;

		var gemConfigData = ConfigManager.inst.DB_EquipmentGem.GetData(configId);

		if (gemConfigData == null)
		{
			return;
		}

		var itemId = gemConfigData.itemID;

		var itemInfo = ConfigManager.inst.DB_Items.GetItem(itemId);
		_itemId = itemId;

		if (itemInfo == null)
		{
			return;
		}
		Utils.SetItemBackground(bacgourd, itemId);
		BuilderFactory.Instance.Build(icon, itemInfo.ImagePath);

		// Level shows with a plus sign; a config level of 3 reads +3.
		level.text = string.Format("+{0}", gemConfigData.level);
		if (gemDataWrapper.GemData.Inlaid)
		{
			amount.text = Utils.XLAT("id_embedded");
		}
		else
		{
			amount.text = gemDataWrapper.GemCount.ToString();
		}
    }

    public void OnPressItem()
    {
		Utils.DelayShowTip(_itemId, transform, 0, 0, 0);
    }

    public void OnReleaseItem()
    {
		Utils.StopShowItemTip();
		
    }

    /// <summary>
    /// Releases the texture that Init loaded into the icon.
    /// </summary>
    public override void Dispose()
    {
        BuilderFactory.Instance.Release(icon);
    }

    public bool Select
    {
        set { NGUITools.SetActive(selected, value);}
    }

    public void OnClick()
    {
        if (OnSelectedHandler != null)
        {
            OnSelectedHandler(this);
        }
    }
}
