/*
 * Shows the player's holy sand and holy water counts along with four sub-views: a slot view, a
 * treasury view, a benefit tip view and an info view. Picking a slot writes its position to
 * AvalonArtifactManager and fades in the treasury view. Picking a treasury entry then fades
 * between the tip view and the info view, based on the entry's count and learned state. OnShow
 * reads the manager's current position, and OnClose resets the position, the selected position and
 * the internal ID to 0. Item database changes are listened to only between OnShow and OnHide, so
 * the material labels stay current while the dialog is up.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UI;
using DB;

public class ArtifactsTreasuryDialog : Dialog
{
    [SerializeField] UILabel _labelSand;
    [SerializeField] UILabel _labelWater;

    [SerializeField] ArtifactsTreasurySlotView _slotView;
    [SerializeField] AvalonArtifactTreasuryView _treasuryView;
    [SerializeField] AvalonArtifactActivationOrCrafting _infoView;
    [SerializeField] AvalonArtifactBenefitTipView _tipView;

    /// <summary>
    /// Seconds each alpha tween in CrossFade takes. Because the field is serialized, an inspector
    /// value overrides 0.5.
    /// </summary>
    [SerializeField] float CROSS_FADE_DURATION = 0.5f;

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);

        // The three panels start at alpha 0 before the sub-views initialise, so only the slot view
        // shows until a selection makes CrossFade bring the others in.
        ResetViewState();

        _tipView.Init();
        _treasuryView.Init();
        _treasuryView.CallbackSelect = OnTreasurySelect;
        _infoView.Init();

        _slotView.Initialize(OnSlotSelected);
        // Restores the slot position stored in the manager; after OnClose this is 0.
        var slotID = AvalonArtifactManager.Instance.CurrentPos;
        _slotView.SetData(slotID);

        // Subscribed on every show and removed in OnHide. Without the removal, each reopening
        // would add another handler and the labels would refresh several times per change.
        DBManager.inst.DB_Item.onDataChanged += OnItemDataChanged;
        UpdateMaterialCoun();
    }

    public override void OnHide(UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);

        DBManager.inst.DB_Item.onDataChanged -= OnItemDataChanged;

        _slotView.Dispose();
        _infoView.Dispose();
        _treasuryView.Dispose();
        _tipView.Dispose();
    }

    public override void OnClose(UIControler.UIParameter orgParam = null)
    {
        base.OnClose(orgParam);

        // Clears the shared selection so the next opening starts from position 0 rather than the
        // last slot viewed.
        AvalonArtifactManager.Instance.CurrentInternalID = 0;
        AvalonArtifactManager.Instance.CurrentPos = 0;
        AvalonArtifactManager.Instance.CurrentSelectPos = 0;
    }

    public void OnDismantleClicked()
    {
        UIManager.inst.OpenDlg("AvalonArtifact/ArtifactsTreasuryDismantleDialog");
    }

    public void OnHandbookClick(GameObject go)
    {
        // The handbook popup calls back into GetNameTip and GetBuildingStatues to name and list
        // the artifacts for this slot type.
        UIManager.inst.OpenPopup("HandbookPopup", new HandbookPopup.Parameter()
        {
            TitleKey = "building_artifact_illustration",
            SlotType = GemConstant.SlotType.avalon_artifacts,
            GetNameTip = GetNameTip,
            GetInfoListBySortID = GetBuildingStatues
        });
    }

    private string GetNameTip(long artifactID)
    {
        var info = ConfigManager.inst.DB_AvalonArtifact.GetInfo(artifactID);
        return AvalonArtifactManager.Instance.GetSlotName(info.type);
    }

    private List<IHandbookInfo> GetBuildingStatues(long sortId)
    {
        var lst = new List<IHandbookInfo>();

        // Collects the artifact config for each handbook entry in the sort group. Entries with no
        // matching artifact are skipped, so the result can be shorter than the handbook list, or
        // empty.
        var handbookList = ConfigManager.inst.DB_GemHandbook.GetBySort(sortId);
        for (var i = 0; i < handbookList.Count; i++)
        {
            var handbook = handbookList[i];

            var info = ConfigManager.inst.DB_AvalonArtifact.GetInfoByHankbookId(handbook.internalId);
            if (info != null)
            {
                lst.Add(info);
            }
        }

        return lst;
    }

    private void OnItemDataChanged(long itemID)
    {
        var itemInfo = ConfigManager.inst.DB_Items.GetItem(itemID);
        // Only the two material items affect the labels; changes to any other item are ignored.
        if(itemInfo.ID == "item_holy_sand" || itemInfo.ID == "item_holy_water")
        {
            UpdateMaterialCoun();
        }
    }

    private void UpdateMaterialCoun()
    {
        var sechHolySand = ItemBag.Instance.GetItemCount("item_holy_sand");
        var sechHolyWater = ItemBag.Instance.GetItemCount("item_holy_water");

        _labelSand.text = Utils.FormatShortThousandsLong(sechHolySand);
        _labelWater.text = Utils.FormatShortThousandsLong(sechHolyWater);
    }

    private void ResetViewState()
    {
        _slotView.gameObject.SetActive(true);
        _treasuryView.gameObject.SetActive(true);
        _tipView.gameObject.SetActive(true);
        _infoView.gameObject.SetActive(true);

        _treasuryView.Panel.alpha = 0f;
        _tipView.Panel.alpha = 0f;
        _infoView.Panel.alpha = 0f;
    }

    private void OnSlotSelected(long slotID, bool click)
    {
        // A direct click clears the chosen artifact ID, so the treasury view does not carry over a
        // selection. Calls with click false keep it.
        if (click)
        {
            AvalonArtifactManager.Instance.CurrentInternalID = 0;
        }

        AvalonArtifactManager.Instance.CurrentPos = slotID;
        // The first selection fades the treasury panel in from 0. Later selections find it already
        // at 1, CrossFade returns early, and only the data is refreshed.
        CrossFade(_treasuryView.Panel, true);
        _treasuryView.SetData();
    }

    private void OnTreasurySelect(AvalonArtifactComponentData data, bool anim)
    {
        // An entry with a count above zero shows the benefit tip. Otherwise the info view is
        // shown, in Completed state if learned or NotGenerated if not. With anim false, the swap
        // is instant.
        if (data.Count > 0)
        {
            _tipView.SetData(data);
            CrossFade(_tipView.Panel, true, anim);
            CrossFade(_infoView.Panel, false, anim);
        }
        else if (data.IsLearned)
        {
            CrossFade(_tipView.Panel, false, anim);
            CrossFade(_infoView.Panel, true, anim);

            var state = data.IsLearned ? AvalonArtifactState.Completed : AvalonArtifactState.NotGenerated;
            _infoView.SetData(state);
        }
        else
        {
            CrossFade(_tipView.Panel, false, anim);
            CrossFade(_infoView.Panel, true, anim);

            var state = data.IsLearned ? AvalonArtifactState.Completed : AvalonArtifactState.NotGenerated;
            _infoView.SetData(state);
        }
    }

    private void CrossFade(UIPanel panel, bool fadeIn, bool anim = true)
    {
        // Example: fading in from alpha 0.4 resets the panel to 0 and tweens it to 1 over
        // CROSS_FADE_DURATION. Fading out always starts from 1.
        var from = fadeIn ? 0 : 1f;
        var to = fadeIn ? 1f : 0;

        if (!anim)
        {
            panel.alpha = to;
            return;
        }

        // If the panel is already within 0.01 of the target, the tween is skipped so the panel
        // does not jump back to its start alpha.
        if (Math.Abs(panel.alpha - to) < 0.01)
        {
            return;
        }

        // Buttons under the panel stay disabled until the tween's finish callback, so half-faded
        // controls cannot be pressed.
        EnablellCollider(panel, false);

        panel.alpha = from;
        var tween = TweenAlpha.Begin(panel.gameObject, CROSS_FADE_DURATION, to);
        tween.SetOnFinished(() =>
        {
            EnablellCollider(panel, true);
        });
    }

    private void EnablellCollider(UIPanel panel, bool state)
    {
        // Inactive children are included, so buttons that are currently hidden are toggled too.
        var btns = panel.GetComponentsInChildren<UIButton>(true);
        for (var i = 0; i < btns.Length; ++i)
        {
            var btn = btns[i];
            btn.isEnabled = state;
        }
    }

    public class Parameter : Dialog.DialogParameter
    {
        public long SlotID;
    }
}
