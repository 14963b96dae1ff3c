/*
 * A confirmation popup shown after activation. On show it reads the manager's current entry, fills
 * the name in its quality color, the icon, the frame and a description chosen by the manager's
 * type, then wires the confirm button. On hide it unwires the button. The close and confirm
 * actions both just close the popup.
 */
using UnityEngine;
using UI;

public class AvalonArtifactActivateSuccessPopup : Popup
{
	public UITexture TexIcon;
	public UITexture TexFrame;

	public UILabel LabelName;
	public UILabel LabelDesc;

	public UIButton ButtonConfirm;

	public override void OnShow(UIControler.UIParameter orgParam = null)
	{
		base.OnShow (orgParam);

		// Relies on the manager's CurrentInternalID already naming an entry, since the info and
		// its item are used without checks.
		IHandbookInfo info = AvalonArtifactManager.Instance.GetInfo(AvalonArtifactManager.Instance.CurrentInternalID);
		ItemStaticInfo itemStaticInfo = ConfigManager.inst.DB_Items.GetItem(info.ItemID);
		LabelName.text = itemStaticInfo.LocName;
		LabelName.color = EquipmentManager.Instance.GetColorWithQuality(itemStaticInfo.Quality);
		// For any other AvalonType the description keeps whatever text it had before.
		if (AvalonArtifactManager.Instance.AvalonType == AvalonType.Artifacts){
			LabelDesc.text = Utils.XLAT("building_artifact_activate_description");
		}else if (AvalonArtifactManager.Instance.AvalonType == AvalonType.Emblem){
			LabelDesc.text = Utils.XLAT("dragon_emblem_can_forge");
		}

		BuilderFactory.Instance.HandyBuild(TexIcon, itemStaticInfo.ImagePath);
		BuilderFactory.Instance.HandyBuild(TexFrame, info.ItemInfo.QualityImagePath);


		UIEventListener.Get(ButtonConfirm.gameObject).onClick = OnConfirmClick;
	}

	public override void OnHide (UIControler.UIParameter orgParam = null)
	{
		base.OnHide (orgParam);
		// Pairs with the assignment in OnShow, so each show leaves exactly one handler.
		UIEventListener.Get(ButtonConfirm.gameObject).onClick = null;
	}

	public void OnClosePressed ()
	{
		UIManager.inst.ClosePopup (this.ID);
	}

	private void OnConfirmClick(GameObject go)
	{
		UIManager.inst.ClosePopup (this.ID);
	}
}
