/*
 * Runs a popup for emblem artifacts with three overlapping panels: a treasury list, a benefit tip
 * view and a craft view. OnOpen activates all three panels and sets their starting alphas. OnShow
 * writes the emblem type and usability into the shared AvalonArtifactManager, initializes the
 * views and subscribes to the manager's embed/remove event. OnHide undoes this. Treasury
 * selections go through OnTreasurySelect, which cross-fades between the tip and craft panels and
 * sets the hint label.
 */
using System;
using UI;

public class DragonEmblemMainPopup : UI.Popup
{
    #region Parameter

    public class Parameter : Popup.PopupParameter
    {
        public string Usablity;
        public long Pos;
    }

    #endregion Parameter

    #region UI

    public AvalonArtifactBenefitTipView TipView;

    public AvalonArtifactTreasuryView TreasuryView;

    public AvalonArtifactActivationOrCrafting CraftView;

    public UILabel LabelTip;

    #endregion UI

    private const AvalonType AVALON_TYPE = AvalonType.Emblem;

    public float CROSS_FADE_DURATION = 0.5f;

    public override void OnOpen(UIControler.UIParameter orgParam)
    {
        base.OnOpen(orgParam);
        TipView.gameObject.SetActive(true);
        TreasuryView.gameObject.SetActive(true);
        CraftView.gameObject.SetActive(true);
        // The craft panel starts invisible while the other two are fully visible; all three stay
        // active, so later fades only change alpha.
        TipView.Panel.alpha = 1;
        TreasuryView.Panel.alpha = 1;
        CraftView.Panel.alpha = 0;
    }

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);

        var param = orgParam as Parameter;

        AvalonArtifactManager.CurrentAvalonType = AvalonType.Emblem;
        AvalonArtifactManager.Instance.DragonUsablity = param.Usablity;

        TipView.Init();

        TreasuryView.Init();
        // The callback is attached before SetData, so any selection reported during SetData
        // already reaches OnTreasurySelect.
        TreasuryView.CallbackSelect = OnTreasurySelect;

        CraftView.Init();

        AvalonArtifactManager.Instance.OnRequestEmbedOrRemove += OnRequestEmbedOrRemove;

        LabelTip.text = string.Empty;

        TreasuryView.SetData(param.Pos);
    }

    public override void OnHide(UIControler.UIParameter orgParam = null)
    {
        base.OnHide(orgParam);

        TipView.Dispose();

        TreasuryView.Dispose();
        TreasuryView.CallbackSelect = null;
        TreasuryView.CallbackClose = null;

        CraftView.Dispose();

        // Removes the handler added in OnShow; without this, each later show would add another
        // subscription and repeat the toasts.
        AvalonArtifactManager.Instance.OnRequestEmbedOrRemove -= OnRequestEmbedOrRemove;
        AvalonArtifactManager.Instance.CurrentInternalID = 0;
    }

    public void OnClosePressed()
    {
        UIManager.inst.ClosePopup(ID);
    }

    void OnTreasurySelect(AvalonArtifactComponentData data, bool anim)
    {
        // A component with Count above zero shows its tip and the removal hint. A learned one with
        // none left shows the craft view. Anything else shows the craft view with the
        // no-consumption hint.
        if (data.Count > 0)
        {
            TipView.SetData(data);
            CrossFade(TipView.Panel, true, anim);
            CrossFade(CraftView.Panel, false, anim);

            LabelTip.text = Utils.XLAT("dragon_emblem_sigil_remove_tip");
        }
        else if (data.IsLearned)
        {
            CrossFade(TipView.Panel, false, anim);
            CrossFade(CraftView.Panel, true, anim);

            // IsLearned is true here, so state is always Defuse.
            AvalonArtifactState state = data.IsLearned ? AvalonArtifactState.Defuse : AvalonArtifactState.Compose;
            CraftView.SetData(state);

            LabelTip.text = string.Empty;
        }
        else
        {
            CrossFade(TipView.Panel, false, anim);
            CrossFade(CraftView.Panel, true, anim);

            // IsLearned is false here, so state is always Compose.
            AvalonArtifactState state = data.IsLearned ? AvalonArtifactState.Defuse : AvalonArtifactState.Compose;
            CraftView.SetData(state);

            LabelTip.text = Utils.XLAT("forge_dragon_emblem_no_consumption");
        }
    }

    void OnRequestEmbedOrRemove(long itemID, long pos)
    {
        // Any itemID of zero or below is treated as a removal.
        if (itemID > 0) // embed
        {
            UIManager.inst.toast.Show(Utils.XLAT("toast_dragon_emblem_equip_done"));
        }
        else
        {
            UIManager.inst.toast.Show(Utils.XLAT("toast_dragon_emblem_remove_done"));
        }
    }

    void CrossFade(UIPanel panel, bool fadeIn, bool anim = true)
    {
        float from = fadeIn ? 0f : 1f;
        float to = fadeIn ? 1f : 0f;

        if (!anim)
        {
            panel.alpha = to;
            return;
        }

        // A panel already within 0.01 of its target is left alone, so a repeated fade does not
        // flash from the other end.
        if (Math.Abs(panel.alpha - to) < 0.01)
        {
            return;
        }
        // Buttons stay disabled until the tween finishes. The alpha is reset to the start value
        // first, so a half-faded panel jumps: fading in from 0.4 restarts at 0 and reaches 1 after
        // 0.5 s by default.
        EnablellCollider(panel, false);
        panel.alpha = from;

        TweenAlpha twinAlpha = TweenAlpha.Begin(panel.gameObject, CROSS_FADE_DURATION, to);
        twinAlpha.SetOnFinished(() => { EnablellCollider(panel, true); });
    }

    void EnablellCollider(UIPanel panel, bool state)
    {
        // Passing true includes buttons on inactive children.
        UIButton[] buttons = panel.GetComponentsInChildren<UIButton>(true);
        foreach (UIButton button in buttons)
        {
            button.isEnabled = state;
        }
    }
}
