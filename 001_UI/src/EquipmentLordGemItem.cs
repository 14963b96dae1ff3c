/*
 * Draws one gem slot. The empty-slot icon is chosen by gem type, and an inlaid gem also shows its
 * icon, quality frame, name, level and a pooled list of benefit rows. A click opens the gem
 * repository dialog for this slot and then calls the optional handler. This happens only when the
 * slot has inventory data and clicking was allowed in SetData. SetData must run first, because
 * OnClick reads the fields it stores.
 */
using UnityEngine;
using System.Collections.Generic;
using UI;

public class EquipmentLordGemItem : MonoBehaviour
{
	public GameObject					noInlayObj;
	public UISprite						emptyGemSlotIcon;
	public GameObject					plusObj;
	public UITexture					iconTexture;
	public UITexture					frameTexture;
	public UILabel						nameLabel;
	public UILabel						levelLabel;
	public GameObject					redPoint;
	public UITable 						benefitTable;
	public PrefabPool 					benefitPrefabPool;
	
	private List<EquipmentGemDetailItem>benefitViewList;
	
	public EquipmentGemSlotItemDataVO.GemSlotItemDataVO _gemDataVO;
	
	public bool							_canClick;
	public System.Action<EquipmentGemSlotItemDataVO.GemSlotItemDataVO>	_onClickHandler;
	
	public void SetData(EquipmentGemSlotItemDataVO.GemSlotItemDataVO gemDataVO, 
						bool plusObjActive = true, 
	                    bool canClick = true, 
						System.Action<EquipmentGemSlotItemDataVO.GemSlotItemDataVO> onClickHandler = null)
	{
		_gemDataVO = gemDataVO;
		_canClick = canClick;
		_onClickHandler = onClickHandler;
		
		// gemDataVO is used without a null check, so a null value throws here.
		NGUITools.SetActive(noInlayObj.gameObject, (null == gemDataVO.gemData));
		NGUITools.SetActive(iconTexture.gameObject, (null != gemDataVO.gemData));
		NGUITools.SetActive(benefitTable.gameObject, (null != gemDataVO.gemData));
		
		emptyGemSlotIcon.spriteName = GetGemTypeSpriteByType(gemDataVO.gemType);
		NGUITools.SetActive(plusObj, plusObjActive);
		
		if(gemDataVO.gemData != null)
		{
			// An unknown gem config leaves the icon, name, level and benefit rows untouched.
			ConfigEquipmentGemInfo gemConfigInfo = ConfigManager.inst.DB_EquipmentGem.GetData(gemDataVO.gemData.ConfigId);
			if(gemConfigInfo != null)
			{
				BuilderFactory.Instance.HandyBuild(iconTexture, gemConfigInfo.IconPath);
				
				var itemData = ConfigManager.inst.DB_Items.GetItem(gemConfigInfo.itemID);
				
				if(itemData != null)
				{
					BuilderFactory.Instance.HandyBuild(frameTexture, Utils.GetQualityImagePath(itemData.Quality));
					nameLabel.text = itemData.LocName;
				}
				
				// The level is left empty for levels of 0 or below, and for a level-1 gem that
				// GemManager reports as new; a level of 3 shows "+3".
				if(gemDataVO.gemData.Level <= 0 || (gemDataVO.gemData.Level == 1 && GemManager.Instance.IsNewGem(gemDataVO.gemData.ConfigId)))
				{
					levelLabel.text = string.Empty;
				}
				else
				{
					levelLabel.text = "+" + gemDataVO.gemData.Level;
				}

				NGUITools.SetActive(redPoint, false);
				
				List<Benefits.BenefitValuePair> benefitValuePairList = gemConfigInfo.benefits.GetBenefitsPairs(false);
				int count = benefitValuePairList.Count;
				// This overrides the activation made above, so a gem with no benefits hides the
				// benefit table.
				NGUITools.SetActive(benefitTable.gameObject, (count > 0));
				
				// The pool supplies one detail row per benefit pair, and each row gets the
				// property name and its display string.
				benefitPrefabPool.GetSpawnCount(count, ref benefitViewList, true);
				for(int i = 0; i<count; i++)
				{
					benefitViewList[i].SetData(
						benefitValuePairList[i].propertyDefinition.Name, 
						benefitValuePairList[i].propertyDefinition.ConvertToDisplayString(benefitValuePairList[i].value, true, true));
				}
				benefitTable.Reposition();
			}
		}
	}
	
	/// <summary>
	/// Builds the empty-slot sprite name by adding 2 to the gem type's numeric value, so a type
	/// value of 1 gives "icon_gem_empty_slot_3"; NONE gives an empty name.
	/// </summary>
	private string GetGemTypeSpriteByType(GemConstant.GemType gemType)
	{
		string spirteName = string.Empty;
		int gemTypeNumber = (int)gemType;
		if(gemTypeNumber == (int)GemConstant.GemType.NONE)
		{
			return string.Empty;
		}
		else
		{
			gemTypeNumber = gemTypeNumber + 2;
			spirteName = "icon_gem_empty_slot_" + gemTypeNumber.ToString();
		}
		return spirteName;
	}
	
	private bool CanUpgrade(EquipmentGemSlotItemDataVO.GemSlotItemDataVO gemItemVo)
	{
		AvalonArtifactManager artifactMgr = AvalonArtifactManager.GetInstance(AvalonType.Gem);
		return artifactMgr.CanUpgrade(gemItemVo.gemData.ConfigId, gemItemVo.gemData);
	}
	
	/// <summary>
	/// NGUI calls this on click. The dialog opens before the handler runs, and neither happens
	/// without inventory data or when clicking is disabled.
	/// </summary>
	void OnClick()
	{
		if(_gemDataVO.inventoryItemData != null && _canClick)
		{
			GemRepositoryMainDialog.OpenParamter ui_p = new GemRepositoryMainDialog.OpenParamter();
			ui_p.gemItemVO = _gemDataVO;
			UIManager.inst.OpenDlg("Gem/GemRepositoryMainDialog", ui_p, true, true, true);
			
			if(_onClickHandler != null)
			{
				_onClickHandler(_gemDataVO);
			}
		}
	}
}
