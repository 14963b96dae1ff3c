/*
 * Fills the detail panel of an owned equipment item: its icons, enhance level, name, stage, smith
 * marker, level requirement, gems and attributes. UpdateButton then sets up the action buttons.
 * The main button's text and colors follow CanHandleState. Exactly one of the baptize and enhance
 * buttons is shown, chosen by whether the item can be baptized and whether it is fully enhanced.
 */
using UnityEngine;

public class EquipmentLordInfo : MonoBehaviour
{
	public UITexture					frameTexture;
	public UITexture					iconTexture;
	public UILabel						levelLabel;
	public UILabel						nameLabel;
	public UILabel						stageLabel;
	public GameObject					smithLabelObj;
	public UILabel						levelRequireLabel;
	public PlayerProfileEquipmentGem	gem;
	public EquipmentLordInfoAttribute	infoAttribute;
	
	public UILabel						bigHandleStateBtnLabel;
	public UIWidget						bigHandleStateBtnTweenTarget;
	public UIButton						bigHandleStateBtn;
	public UIButtonGray					handleStateBtnGray;
	public UIButton						baptizeBtn;

	public UILabel						enhanceBtnLabel;
	public UIButton						enhanceBtn;
	public UIButtonGray					enhanceBtnGray;
	
	public UISprite						batizeBtnRedPointSprite;
	public UISprite						enhanceBtnRedPointSprite;
	
	private EquipmentLordDataVO			_dataVO;

	private bool _isFirst = true;
	
	public void SetData(EquipmentLordDataVO dataVO)
	{
		if(null == _dataVO || _dataVO != dataVO)
		{
			_isFirst = true;
		}

		_dataVO = dataVO;
		
		BuilderFactory.Instance.Build(frameTexture, dataVO.equipmentInfo.QualityImagePath);
		BuilderFactory.Instance.Build(iconTexture, dataVO.itemInfo.ImagePath);
		
		// The enhance value must be present on the inventory data, and the level label is shown
		// only above zero.
		int enhance = (int)dataVO.inventoryItemData.enhanced;
		NGUITools.SetActive(levelLabel.gameObject, (enhance > 0));
		
		levelLabel.text = "+" + enhance;
		
		// The enhance level is appended only when it is positive, so an enhance of 3 gives
		// "Sword+3" and an enhance of 0 gives "Sword".
		nameLabel.text = dataVO.itemInfo.LocName + (enhance > 0 ? "+" + enhance : string.Empty);
		Utils.SetItemNormalName(nameLabel, dataVO.itemInfo.Quality);
		
		// The color prefix is applied only when the hero level is below the item's minimum.
		string color = (dataVO.equipmentInfo.heroLevelMin <= PlayerData.inst.heroData.level) ? string.Empty : "[FF0000]";
		string text = Utils.XLAT("forge_equip_requirement");

		long stepNum = EquipmentLordManager.Instance.GetStepNumber(dataVO.equipmentInfo.ID);

		stageLabel.text = stepNum == -1 ? string.Empty : string.Format(Utils.XLAT("item_equipment_score"), stepNum);

		levelRequireLabel.text = color + string.Format(text, dataVO.equipmentInfo.heroLevelMin);
		
		NGUITools.SetActive(smithLabelObj, dataVO.IsSmith);

		gem.SetData(dataVO.inventoryItemData);

		infoAttribute.SetData(dataVO, true, true);

		UpdateButton(dataVO);
	}

	void UpdateButton(EquipmentLordDataVO dataVO)
	{
		bool state = false;
		
		switch(dataVO.CanHandleState)
		{
		case EquipmentLordDataVO.HandleState.equip:
			bigHandleStateBtnLabel.text = Utils.XLAT("equipment_storage_equip_button");
			state = true;
			break;
		case EquipmentLordDataVO.HandleState.remove:
			bigHandleStateBtnLabel.text = Utils.XLAT("equipment_storage_remove_button");
			break;
		case EquipmentLordDataVO.HandleState.replace:
			bigHandleStateBtnLabel.text = Utils.XLAT("equipment_storage_switch_button");
			state = true;
			break;
		}
		
		// The main button is grayed only for equip or replace, and only while the hero is below
		// the minimum level; remove is never grayed.
		state = state && dataVO.equipmentInfo.heroLevelMin > PlayerData.inst.heroData.level;
			
		handleStateBtnGray.SetGray(state);
		
		// Remove uses one color set for the tween target and the button states, and every other
		// state uses a second set. UpdateColor(true) applies the change at once.
		if(dataVO.CanHandleState == EquipmentLordDataVO.HandleState.remove)
		{
			bigHandleStateBtnTweenTarget.color = new Color(251.0f/255.0f, 21.0f/255.0f, 6.0f/255.0f);
			bigHandleStateBtn.defaultColor = new Color(251.0f/255.0f, 21.0f/255.0f, 6.0f/255.0f);
			bigHandleStateBtn.pressed = new Color(173.0f/255.0f, 33.0f/255.0f, 11.0f/255.0f);
			bigHandleStateBtn.hover = new Color(173.0f/255.0f, 33.0f/255.0f, 11.0f/255.0f);
		}
		else
		{
			bigHandleStateBtnTweenTarget.color = new Color(69.0f/255.0f, 178.0f/255.0f, 1.0f);
			bigHandleStateBtn.defaultColor = new Color(69.0f/255.0f, 178.0f/255.0f, 1.0f);
			bigHandleStateBtn.pressed = new Color(58.0f/255.0f, 153.0f/255.0f, 219.0f/255.0f);
			bigHandleStateBtn.hover = new Color(58.0f/255.0f, 153.0f/255.0f, 219.0f/255.0f);
		}
		bigHandleStateBtn.UpdateColor(true);
		
		int numExa = 0;
		// numExa is passed only to satisfy the by-reference call; the flag alone decides the
		// button layout.
		bool isEnhancedMax = dataVO.IsEnhancedToMax(ref numExa);

		// Baptize shows only when the item can be baptized and is fully enhanced; in every other
		// case the enhance button shows instead.
		NGUITools.SetActive(baptizeBtn.gameObject, dataVO.canBaptize && isEnhancedMax);
		NGUITools.SetActive(enhanceBtn.gameObject, !dataVO.canBaptize || !isEnhancedMax);
		
		NGUITools.SetActive(batizeBtnRedPointSprite.gameObject, dataVO.BaptizeRedPoint);
		NGUITools.SetActive(enhanceBtnRedPointSprite.gameObject, dataVO.EquippedAndCanEnhanceRedPoint);
		
		// A fully enhanced item grays the enhance button and switches it to the max-level text.
		enhanceBtnGray.SetGray(isEnhancedMax);
		
		if(isEnhancedMax)
		{
			enhanceBtnLabel.text = Utils.XLAT("event_equipment_enhance_max");
		}
		else
		{
			enhanceBtnLabel.text = Utils.XLAT("forge_equipment_enhance_button");
		}
	}
}
