/*
 * Shows one layer of the fortune herald map as a list item. SetData stores the layer config,
 * subscribes to the manager's layer-info response and redraws; ClearData unsubscribes. UpdateUI
 * derives the labels, the lock overlays and the effects from SecretTerritoryPayload queries, then
 * lets the last-layer switch override them. A click only sends a request; the response handler,
 * which every subscribed slot receives, opens the wish dialog for the matching layer in preview or
 * wish mode.
 */
using UI;
using UnityEngine;
public class SecretTerritorySlot : TemplateBaseUI
{
    [SerializeField] UILabel _labelLayer;
    [SerializeField] UILabel _labelStatus;
    [SerializeField] ItemIconRenderer _itemIcon;
    [SerializeField] GameObject _objLocked;
    [SerializeField] GameObject _objPreviewLocked;
    [SerializeField] GameObject _objCurFlag;
    [SerializeField] GameObject _objChecked;

    [SerializeField] GameObject _maxLayerFrame;
    [SerializeField] GameObject _maxLayerEffect;
    [SerializeField] GameObject _goldEffect;
    [SerializeField] GameObject _silverEffect;

    /// <summary>
    /// Set by SetData; null when the data is not a FortuneHeraldLayerInfo, which turns UpdateUI,
    /// OnClick and the response handler into no-ops.
    /// </summary>
    private FortuneHeraldLayerInfo _layerInfo;

    public override void SetData(int index, object data) {
        base.SetData(index, data);
        _layerInfo = data as FortuneHeraldLayerInfo;
        // Paired with RemoveEventHandler in ClearData, so a slot stops receiving responses once it
        // is cleared.
        AddEventHandler();
        UpdateUI();
    }

    public override void ClearData() {
        RemoveEventHandler();
    }

    public void UpdateUI() {
        if (_layerInfo == null) {
            return;
        }
        _labelLayer.text = Utils.XLAT("event_herald_fortune_level", "0", _layerInfo.layer);
        // A layer that is neither unlocked nor previewable shows only the lock overlay, with an
        // empty status.
        if (!SecretTerritoryPayload.Instance.IsLayerUnlocked(_layerInfo.internalId)
            && !SecretTerritoryPayload.Instance.IsLayerPreviewAvailable(_layerInfo.internalId)) {
            NGUITools.SetActive(_objLocked, true);
            _labelStatus.text = string.Empty;
        } else {
            NGUITools.SetActive(_objLocked, false);
            // The preview check comes first, so the first locked layer after the unlocked run
            // shows preview text instead of a count.
            if (SecretTerritoryPayload.Instance.IsLayerPreviewAvailable(_layerInfo.internalId)) {
                _labelStatus.text = Utils.XLAT("event_herald_fortune_reward_preview");
            } else if (SecretTerritoryPayload.Instance.IsLayerAllRewardClaimed(_layerInfo.internalId)) {
                _labelStatus.text = Utils.XLAT("event_herald_fortune_reward_all");
                _labelStatus.color = ColorConstant.White;
                GreyUtility.Grey(_itemIcon.gameObject, false);
            } else {
                _labelStatus.text = Utils.XLAT("event_herald_fortune_reward_num", "0", SecretTerritoryPayload.Instance.GetLeftRewardAmount(_layerInfo.internalId));
            }
        }
        bool isLatestLayer = SecretTerritoryPayload.Instance.IsLatestLayer(_layerInfo.internalId);
        bool isLastLayer = SecretTerritoryPayload.Instance.IsLastLayer(_layerInfo.internalId);
        NGUITools.SetActive(_objCurFlag, isLatestLayer);
        // The checked mark appears once IsLayerMaxWinAvailable turns false.
        NGUITools.SetActive(_objChecked, !SecretTerritoryPayload.Instance.IsLayerMaxWinAvailable(_layerInfo.internalId));
        NGUITools.SetActive(_objPreviewLocked, SecretTerritoryPayload.Instance.IsLayerPreviewAvailable(_layerInfo.internalId));
        NGUITools.SetActive(_maxLayerEffect, isLastLayer);
        // Gold marks the latest layer when it is also the last, silver marks any other latest
        // layer. Example: 3 of 5 unlocked gives silver on layer 3; all 5 unlocked gives gold on
        // layer 5.
        NGUITools.SetActive(_goldEffect, isLastLayer && isLatestLayer);
        NGUITools.SetActive(_silverEffect, !isLastLayer && isLatestLayer);
        NGUITools.SetActive(_maxLayerFrame, isLastLayer);
        // The last layer replaces the layer label. With the switch on, it also shows a mystery-box
        // icon, shows the preview lock and hides the lock, overriding the states set above.
        if (isLastLayer) {
            _labelLayer.text = Utils.XLAT("event_herald_fortune_end");
            //最后一层开关控制
            if (SwitchManager.Instance.GetSwitch("fortune_herald_max_layer_disable")) {
                _labelStatus.text = Utils.XLAT("event_herald_fortune_reward_later");
                _labelStatus.color = ColorConstant.Red;
                _itemIcon.SetData("Texture/ItemIcons/item_mystery_box", string.Empty);
                NGUITools.SetActive(_objPreviewLocked, true);
                NGUITools.SetActive(_objLocked, false);
            } else {
                _itemIcon.SetData(_layerInfo.specialRewardId, string.Empty, useWidgetSetting: true, count: (int)_layerInfo.specialRewardValue);
            }
        } else {
            _itemIcon.SetData(_layerInfo.specialRewardId, string.Empty, useWidgetSetting: true, count: (int)_layerInfo.specialRewardValue);
        }
    }

    public void UpdatePosition(SecretTerritoryLayer layerNode) {
        // Reparents under the layer node and resets position and scale so the slot sits at the
        // node's origin.
        transform.parent = layerNode.transform;
        transform.localPosition = Vector3.zero;
        transform.localScale = Vector3.one;
    }

    public long GetCurLayer() {
        if (_layerInfo != null) {
            return _layerInfo.layer;
        }
        // With no data the slot reports layer 1.
        return 1;
    }

    public override void OnClick() {
        if (_layerInfo == null) {
            return;
        }
        // The switch check comes first, so a disabled last layer never sends a request.
        if (SecretTerritoryPayload.Instance.IsLastLayer(_layerInfo.internalId)
            && SwitchManager.Instance.GetSwitch("fortune_herald_max_layer_disable")) {
            UIManager.inst.toast.Show(Utils.XLAT("toast_reward_level_later"));
            return;
        }
        //each click will send request to get the layer info
        if (SecretTerritoryPayload.Instance.IsLayerPreviewAvailable(_layerInfo.internalId) ||
            (SecretTerritoryPayload.Instance.IsLayerUnlocked(_layerInfo.internalId) && !SecretTerritoryPayload.Instance.IsLayerAllRewardClaimed(_layerInfo.internalId))) {
            // The dialog is not opened here; it opens in OnClickResponse once the manager raises
            // its response event.
            FortuneHeraldManager.Instance.SendRequestGetLayerInfo(_layerInfo.internalId);
        } else if (!SecretTerritoryPayload.Instance.IsLayerAllRewardClaimed(_layerInfo.internalId)) {
            UIManager.inst.toast.Show(Utils.XLAT("toast_complete_previous_wish"));
        }
    }

    void OnClickResponse(long layerId) {
        // Every subscribed slot receives each response, and the id match leaves only the clicked
        // slot to open the dialog.
        if (_layerInfo == null || _layerInfo.internalId != layerId)
            return;
        FortuneHeraldWishMainDialog.OpenParameter openParameter = new FortuneHeraldWishMainDialog.OpenParameter();
        openParameter.layerInternalId = layerId;
        // If neither branch matches, for example when the state changed between request and
        // response, viewType keeps its default value.
        if (SecretTerritoryPayload.Instance.IsLayerPreviewAvailable(layerId)) {
            openParameter.viewType = WishViewType.Preview;
        } else if (SecretTerritoryPayload.Instance.IsLayerUnlocked(layerId) && !SecretTerritoryPayload.Instance.IsLayerAllRewardClaimed(layerId)) {
            openParameter.viewType = WishViewType.Wish;
        }
        UIManager.inst.OpenDlg("FortuneHerald/FortuneHeraldWishMainDialog",
                                      openParameter,
                                        true, true, true);
    }

    private void AddEventHandler() {
        FortuneHeraldManager.Instance.OnResponseGetLayerInfo += OnClickResponse;
    }

    private void RemoveEventHandler() {
        FortuneHeraldManager.Instance.OnResponseGetLayerInfo -= OnClickResponse;
    }
}
