/*
 * Renders one polish material row: its icon and an owned/required count, with the owned part in
 * red and the get-more button and warning marker shown when the player has too few. The plain data
 * class carries the counts and item id, and the button forwards the row index and data to whoever
 * set GetMoreEvent. For example, 2 owned against 5 needed shows a red 2 followed by /5, with the
 * button visible.
 */
using UnityEngine;
using System;

public class EquipmentPolishItemRenderData
{
	public long consumeCount;
	public long ownedCount;
	public long itemID;
	public EquipmentPolishMainDlg.PolishType polishType;
}

public class EquipmentPolishItemRender : TemplateBaseUI
{
	public UITexture _itemTexture;
	public UILabel _itemValue;
	public UIButton _getMoreBtn;
	public GameObject _notGood;
    /// <summary>
    /// Set by the owner of the row; the click is ignored while it is null.
    /// </summary>
    public Action<int, object> GetMoreEvent;

	public EquipmentPolishItemRenderData RenderData
	{
		get
		{
			return Data as EquipmentPolishItemRenderData;
		}
	}

	/// <summary>
	/// The base call stores index and data first, because UpdateUI reads them through RenderData.
	/// </summary>
	public override void SetData(int index, object data)
	{
		base.SetData (index, data);
		UpdateUI ();
	}

	private void UpdateUI()
	{
		// With no item config, the icon, count and button state are not updated.
		var itemInfo = ConfigManager.inst.DB_Items.GetItem(RenderData.itemID);
		if(itemInfo != null)
		{
			BuilderFactory.Instance.HandyBuild (_itemTexture, itemInfo.ImagePath, null);
			
			string ownValue = RenderData.ownedCount.ToString();
			if(RenderData.ownedCount < RenderData.consumeCount)
			{
				ownValue = string.Format("[FB1506]{0}[-]", RenderData.ownedCount);
				
				_getMoreBtn.gameObject.SetActive(true);
				_notGood.SetActive(true);
                
			}
			else
			{
				_getMoreBtn.gameObject.SetActive(false);
				_notGood.SetActive(false);
			}
			_itemValue.text = string.Format("{0}/{1}",ownValue,RenderData.consumeCount);
		}
	}

	public void OnGetMoreBtnClicked()
	{
		if (GetMoreEvent != null) 
		{
			GetMoreEvent (Index, this.Data);
		}
	}
}
