/*
 * Tooltip data for an artifact id: it finds the artifact record, then its item, and passes that
 * item to the base tooltip.
 */
using UnityEngine;

public class ItemTipArtifactInfo : ItemTipBaseInfo
{

	private long _artId;
	private long _itemId;

	private ParliamentHeroArtifactInfo _artInfo;
	private ItemStaticInfo _itemInfo;
	
	public
	ItemTipArtifactInfo()
	{
	}

	/// <summary>
	/// An unknown id leaves _artInfo null, skips base.SetData, and makes GetBenefit return null.
	/// </summary>
	public void
	SetData(long artId)
	{
		_artId = artId;
		_artInfo = ConfigManager.inst.DB_ParliamentHeroArtifact.GetData(_artId);
		if (_artInfo == null)
		{
			return;
		}

		_itemId = _artInfo.itemInternalId;
		_itemInfo = ConfigManager.inst.DB_Items.GetItem(_itemId);
		base.SetData (_itemId);
	}

	public Benefits
	GetBenefit()
	{
		if (_artInfo == null)
		{
			return null;
		}
		Benefits attr = _artInfo.benefits;
		return attr;
	}
}
