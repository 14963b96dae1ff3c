/*
 * Fills the forge detail panel for one equipment item: the source icon and name, stage, smith
 * marker, hero level requirement and gem slot icons. Below them are two tabs, where index 0 shows
 * the required resources and index 1 shows attributes, and then the bottom forge bar. Init hooks
 * the tab handler once. _isFirst is raised whenever a different data object arrives and is cleared
 * after a tab is drawn, so the requirement list scrolls back to the top only the first time a new
 * item is shown.
 */
using UnityEngine;
using System.Collections.Generic;
using DB;

public class EquipmentLordForgeInfo : MonoBehaviour
{
	public UITexture				fromFrameTexture;
	public UITexture				fromIconTexture;
	public UILabel					fromNameLabel;
	
	public UILabel					forgeLabel;
	public UILabel					stageLabel;
	public GameObject				smithLabelObj;
	public UILabel					levelRequireLabel;
	public GameObject				gemSlotObj;
	public UIGrid					gemSlotGrid;
	public List<UISprite>			gemSlotSpriteList;
	
	public UIButtonBar				tab;
	
	public GameObject				requireObj;
	public RequireResourceComponent	require;
	public UIScrollView 			requireScrollView;
	
	public EquipmentLordAttribute	attribute;
	
	public EquipmentLordForgeBottom	bottom;
	
	private EquipmentLordDataVO		_dataVO;
	
	private int 					_curTabIndex = 0;
	private bool _init = false;

	private bool _isFirst = true;

	private void Init()
	{
		if(false == _init)
		{
			tab.OnSelectedHandler = OnSelectedHandler;
			_init = true;
		}
	}
	
	public void SetData(EquipmentLordDataVO dataVO)
	{
		Init();

		// This is a reference comparison, so passing the same object again keeps the current
		// scroll position.
		if(_dataVO != dataVO)
		{
			_isFirst = true;
		}

		_dataVO = dataVO;
		
		BuilderFactory.Instance.Build(fromFrameTexture, dataVO.equipmentInfo.QualityImagePath);
		BuilderFactory.Instance.Build(fromIconTexture, dataVO.itemInfo.ImagePath);
		
		fromNameLabel.text = dataVO.itemInfo.LocName;
		
		Utils.SetItemNormalName(fromNameLabel, dataVO.itemInfo.Quality);
		
		forgeLabel.text = dataVO.IsForging ? Utils.XLAT("time_bar_forging") : Utils.XLAT("forge_equipment_pre_forge");

		long stepNum = EquipmentLordManager.Instance.GetStepNumber(dataVO.equipmentInfo.ID);

		// A step number of -1 leaves the stage label empty.
		stageLabel.text = stepNum == -1 ? string.Empty : string.Format(Utils.XLAT("item_equipment_score"), stepNum);
		
		NGUITools.SetActive(smithLabelObj, dataVO.IsSmith);
		
		// The color prefix is added only when the hero is below the minimum level; with a minimum
		// of 30 and a level of 25 the prefix is applied.
		string color = (dataVO.equipmentInfo.heroLevelMin <= PlayerData.inst.heroData.level) ? string.Empty : "[FF0000]";
		string text = Utils.XLAT("forge_equip_requirement");
		levelRequireLabel.text = color + string.Format(text, dataVO.equipmentInfo.heroLevelMin);
		
		UpdateGemSlot(dataVO.gemDataVOList);
		
		// When the stored index already matches, the handler is called directly so the tab content
		// is still refreshed for the new data.
		if(_curTabIndex != tab.SelectedIndex)
			tab.SelectedIndex = _curTabIndex;
		else
			OnSelectedHandler(_curTabIndex);
		
		bottom.SetData(dataVO);
	}
	
	void UpdateGemSlot(List<EquipmentGemSlotItemDataVO.GemSlotItemDataVO> gemDataVOList)
	{
		// The gem list must not be null; an empty list hides the whole slot row.
		int count = gemDataVOList.Count;

		NGUITools.SetActive(gemSlotObj, (count > 0));
		
		if(count > 0)
		{
			// Sprites beyond the gem count are hidden, so with 2 gems and 4 sprites only the first
			// two are shown.
			for(int i = 0; i<gemSlotSpriteList.Count; i++)
			{
				NGUITools.SetActive(gemSlotSpriteList[i].gameObject, (i < count));
				if(i<count)
				{
					gemSlotSpriteList[i].spriteName = GemManager.Instance.GetGemTypeSpriteByType(gemDataVOList[i].gemType);
				}
			}
			
			gemSlotGrid.Reposition();
		}
	}
	
	void OnSelectedHandler(int index)
	{
		_curTabIndex = index;
		switch(index)
		{
		case 0:
			UpdateRequire();
			break;
		case 1:
			UpdateAttribute();
			break;
		default:
			break;
		}

		// This is cleared after either tab is drawn, so a later UpdateRequire on the same item
		// keeps the scroll position.
		_isFirst = false;
	}
	
	public void UpdateRequire()
	{
		NGUITools.SetActive(requireObj, true);
		NGUITools.SetActive(attribute.gameObject, false);
		
		require.SetData(_dataVO.GetNeedResource(_dataVO.levelPropertyInfo));

		if(_isFirst)
		{
			requireScrollView.ResetPosition();
		}
	}
	
	public void UpdateAttribute()
	{
		NGUITools.SetActive(requireObj, false);
		NGUITools.SetActive(attribute.gameObject, true);
		
		attribute.SetData(_dataVO);
	}
	
	/// <summary>
	/// Refreshes the requirement list only while its tab is the selected one.
	/// </summary>
	public void UpdateRequireTab()
	{
		if(_curTabIndex == 0)
		{
			UpdateRequire();
		}
	}

	/// <summary>
	/// Passes the call on so the bottom bar drops its per-second subscription.
	/// </summary>
	public void Dispose()
	{
		bottom.Dispose();
	}
}
