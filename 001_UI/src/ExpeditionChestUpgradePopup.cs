/*
 * Shows what upgrading an expedition layer's chest would pay out and whether its two conditions
 * are met: the layer's last level is passed and enough of the upgrade item is owned. OnShow
 * resolves the layer config, fetches the claimable upgrade rewards once, binds the reward list and
 * subscribes to the manager's upgrade event. OnHide unsubscribes and disposes the list. The
 * upgrade button only sends a request; the completion event closes all popups, animates the
 * rewards fetched at show time and shows a success toast. The other buttons lead to the current
 * level on the map or to the item's sources.
 */
using System;
using System.Collections.Generic;
using UI;
using UnityEngine;

public class ExpeditionChestUpgradePopup : Popup
{
	public class Parameter : PopupParameter
	{
		public long LayerID;
	}

	[SerializeField]
	private GameObject _goNoReward;

	[SerializeField]
	private GameObject _goHasReward;

	[SerializeField]
	private UIComponentList _rewardComponentList;

	[SerializeField]
	private UILabel _labelLevelCondition;

	[SerializeField]
	private UISprite _spriteLevelOK;

	[SerializeField]
	private UISprite _spriteLevelWrong;

	[SerializeField]
	private UIButton _buttonGoTo;

	[SerializeField]
	private UITexture _texItem;

	[SerializeField]
	private UILabel _labelItemCondition;

	[SerializeField]
	private UISprite _spriteItemOK;

	[SerializeField]
	private UISprite _spriteItemWrong;

	[SerializeField]
	private UIButton _buttonGetMore;

	[SerializeField]
	private UIButton _buttonUpgrade;

	private ExpeditionLayerInfo _layerInfo;

	private List<Reward.RewardsValuePair> _totalRewards;

	public override void OnShow(UIControler.UIParameter orgParam)
	{
		base.OnShow(orgParam);
		Parameter parameter = orgParam as Parameter;
		if (parameter != null)
		{
			_layerInfo = ConfigManager.inst.DB_Expedition_Layer.GetData(parameter.LayerID);
		}
		// The rewards are fetched only here, so the animation after upgrading plays this list even
		// if the claimable rewards changed while the popup was open.
		_totalRewards = ExpeditionManager.Instance.GetUpgradeClaimableRewards(_layerInfo.internalId);
		_rewardComponentList.Initialize(SetReward);
		ExpeditionManager.Instance.OnRequestUpgradeLayerReward += RequestUpgradeLayerRewardHandler;
		UpdateUI();
	}

	public override void OnHide(UIControler.UIParameter orgParam)
	{
		base.OnHide(orgParam);
		ExpeditionManager.Instance.OnRequestUpgradeLayerReward -= RequestUpgradeLayerRewardHandler;
		_rewardComponentList.Dispose();
	}

	public void OnCloseClicked()
	{
		UIManager.inst.ClosePopup(ID);
	}

	public void OnGoToClicked()
	{
		UIManager.inst.CloseAllPopup();
		ExpeditionMainInfo expeditionMainInfo = ExpeditionManager.Instance.CurrentLevel;
		ExpeditionMainDialog dlg = UIManager.inst.GetDlg<ExpeditionMainDialog>("Expedition/ExpeditionMainDialog");
		dlg.FocusCity(expeditionMainInfo.internalId);
	}

	public void OnGetMoreClicked()
	{
		UIManager.inst.CloseAllPopup();
		// Each source entry for the upgrade item becomes one render row. The get-more popup also
		// receives the required and owned counts, for example need 5 and own 2.
		List<EquipmentBaptizeSourceInfo> datas = ConfigManager.inst.DB_EquipmentBaptizeSource.GetDatas(_layerInfo.UpgradeItemID);
		List<EquipmentSourceItemRenderData> list = new List<EquipmentSourceItemRenderData>();
		for (int i = 0; i < datas.Count; i++)
		{
			EquipmentSourceItemRenderData equipmentSourceItemRenderData = new EquipmentSourceItemRenderData();
			equipmentSourceItemRenderData.SourceInfo = datas[i];
			list.Add(equipmentSourceItemRenderData);
		}
		EquipmentPolishGetMorePopup.Parameter parameter = new EquipmentPolishGetMorePopup.Parameter();
		parameter.consumeCount = _layerInfo.UpgradeItemCount;
		parameter.ownedCount = ItemBag.Instance.GetItemCount(_layerInfo.UpgradeItemInfo.internalId);
		parameter.datas = list;
		parameter.itemID = _layerInfo.UpgradeItemID;
		UIManager.inst.OpenPopup("EquipmentPolish/EquipmentPolishGetMorePopup", parameter);
	}

	public void OnUpgradeClicked()
	{
		ExpeditionManager.Instance.RequestUpgradeLayerReward(_layerInfo.internalId);
	}

	private void RequestUpgradeLayerRewardHandler()
	{
		UIManager.inst.CloseAllPopup();
		RewardsCollectionAnimator.Instance.CollectReward(_totalRewards);
		UIManager.inst.toast.Show(Utils.XLAT("toast_hero_crucible_chest_upgrade_success"));
	}

	private void UpdateUI()
	{
		_rewardComponentList.SetData(_totalRewards.Count);
		UpdateRequirement();
	}

	private void UpdateRequirement()
	{
		// The first condition concerns the last level of this layer. If it is passed, the OK mark
		// shows and the go-to button hides; otherwise the wrong mark and the go-to button appear.
		ExpeditionMainInfo lastLevel = ExpeditionManager.Instance.GetLastLevel(_layerInfo.internalId);
		_labelLevelCondition.text = Utils.XLAT("event_hero_crucible_upgrade_chest_stage", "0", lastLevel.LayerInfo.Layer);
		bool levelPassed = ExpeditionManager.Instance.CheckLevelPassed(lastLevel.internalId);
		Utils.SetActive(_spriteLevelOK.gameObject, levelPassed);
		Utils.SetActive(_spriteLevelWrong.gameObject, !levelPassed);
		Utils.SetActive(_buttonGoTo.gameObject, !levelPassed);
		BuilderFactory.Instance.HandyBuild(_texItem, _layerInfo.UpgradeItemInfo.ImagePath);
		long itemCount = ItemBag.Instance.GetItemCount(_layerInfo.UpgradeItemInfo.internalId);
		// The label is the item name followed directly by owned/required. For example, owning 2 of
		// 5 gives the name then 2/5, with no separator.
		_labelItemCondition.text = _layerInfo.UpgradeItemInfo.LocName + itemCount + "/" + _layerInfo.UpgradeItemCount;
		bool hasUpgradeItem = ExpeditionManager.Instance.CheckUpgradeItem(_layerInfo.internalId);
		Utils.SetActive(_spriteItemOK.gameObject, hasUpgradeItem);
		Utils.SetActive(_spriteItemWrong.gameObject, !hasUpgradeItem);
		Utils.SetActive(_buttonGetMore.gameObject, !hasUpgradeItem);
		// The button state comes from the manager's combined check rather than from the two flags
		// above, so the marks and the button are computed separately.
		bool canUpgrade = ExpeditionManager.Instance.CheckCanUpgrade(_layerInfo.internalId);
		_buttonUpgrade.isEnabled = canUpgrade;
	}

	private void SetReward(int index, GameObject go)
	{
		SimpleItemIcon component = go.GetComponent<SimpleItemIcon>();
		Reward.RewardsValuePair rewardsValuePair = _totalRewards[index];
		ItemStaticInfo item = ConfigManager.inst.DB_Items.GetItem(rewardsValuePair.internalID);
		component.SetData(item, rewardsValuePair.value);
	}
}
