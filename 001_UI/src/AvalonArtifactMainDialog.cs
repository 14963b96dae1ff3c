/*
 * Builds and drives the artifact screen: eight slot widgets, plus four overlapping panels (tip,
 * treasury, benefit and craft) that are shown or hidden by fading their alpha. OnOpen creates the
 * slots and the NPC effect once. OnShow wires the click handlers and manager events, and OnHide
 * unwires them in the same pairs. Clicking an unlocked slot swaps the benefit panel for the
 * treasury. The treasury's selection callback then picks the tip or craft panel. The manager's
 * request events all end in Refresh, which rereads the equipped item for each slot position.
 */
using UI;
using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 阿瓦隆神器主界面
/// </summary>
public class AvalonArtifactMainDialog : Dialog
{
    private const AvalonType AVALON_TYPE = AvalonType.Artifacts;

    public AvalonArtifactSlotComponent SlotComponentPrefab;
    public Transform TransSlotRoot;
    public AvalonArtifactBenefitTipView TipView;
    public AvalonArtifactTreasuryView TreasuryView;
    public AvalonArtifactBenefitView BenefitView;
    public AvalonArtifactActivationOrCrafting CraftView;
    public UIButton ButtonPlot;
    public UIButton ButtonHandbook;
    public UILabel LabelTip;

    public Transform TransNPC;
    public UITexture TextureNpcBackground;

    /// <summary>
    /// Fixed at eight entries; OnOpen fills one per child of TransSlotRoot, and Refresh maps index
    /// i to slot position i + 1.
    /// </summary>
    private AvalonArtifactSlotComponent[] slotList = new AvalonArtifactSlotComponent[8];

    /// <summary>
    /// Null means no slot is selected. OnSlotClick compares against it to ignore repeat clicks on
    /// the same slot.
    /// </summary>
    private AvalonArtifactSlotComponent currentSlotComponent;

    /// <summary>
    /// Length of each panel fade, passed to TweenAlpha.Begin in CrossFade.
    /// </summary>
    public float CROSS_FADE_DURATION = 0.5f;

    public override void OnOpen(UIControler.UIParameter orgParam)
    {
        base.OnOpen(orgParam);
        AvalonArtifactManager.CurrentAvalonType = AvalonType.Artifacts;

        // Each clone is parented under the i-th child of TransSlotRoot, so that root must have at
        // least eight children. Resetting local position and scale makes the clone fit its anchor.
        for (int i = 0; i < slotList.Length; i++)
        {
            AvalonArtifactSlotComponent component = GameObject.Instantiate(this.SlotComponentPrefab.gameObject).GetComponent<AvalonArtifactSlotComponent>();
            component.transform.SetParent(this.TransSlotRoot.GetChild(i));
            component.transform.localPosition = Vector3.zero;
            component.transform.localScale = Vector3.one;

            slotList[i] = component;
        }
        SlotComponentPrefab.gameObject.SetActive(false);

        ResetViewState();

        // The NPC effect is loaded and instantiated once per open, not per show, so reshowing the
        // dialog does not stack copies.
        GameObject npcGo = AssetManager.Instance.HandyLoad("Prefab/VFX/fx_artifact_goddess", typeof(GameObject)) as GameObject;
        GameObject instantiatedNpcGo = GameObject.Instantiate(npcGo);
        instantiatedNpcGo.transform.parent = TransNPC;
        instantiatedNpcGo.transform.localPosition = Vector3.zero;
        instantiatedNpcGo.transform.localScale = Vector3.one;

    }

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        AvalonArtifactManager.CurrentAvalonType = AvalonType.Artifacts;

        // Handlers and data are rebound on every show because OnHide clears the listeners and
        // disposes each slot.
        for (int i = 0; i < slotList.Length; i++)
        {
            AvalonArtifactSlotComponent component = slotList[i];
            component.Init();

            UIEventListener.Get(component.gameObject).onClick = OnSlotClick;
        }

        TipView.Init();
        TreasuryView.Init();
        TreasuryView.CallbackSelect = OnTreasurySelect;
        TreasuryView.CallbackClose = OnMaskCloseClick;
        BenefitView.Init();
        BenefitView.SetData();
        CraftView.Init();

        UIEventListener.Get(ButtonPlot.gameObject).onClick = OnPlotClick;
        UIEventListener.Get(ButtonHandbook.gameObject).onClick = OnHandbookClick;

        // Each subscription here is matched by an unsubscription in OnHide; both must stay in
        // step, or a hidden dialog would keep refreshing.
        AvalonArtifactManager.Instance.OnRequestEmbedOrRemove += OnRequestEmbedOrRemove;
        AvalonArtifactManager.Instance.OnRequestCraft += OnRequestCraft;
        AvalonArtifactManager.Instance.OnRequestSmelt += OnRequestSmelt;
        AvalonArtifactManager.Instance.OnRequestUpgrade += OnRequestUpgrade;

        Refresh();

        // ResetViewState runs after Refresh so the dialog always reopens with only the benefit
        // panel visible and no slot selected.
        ResetViewState();

        LabelTip.text = string.Empty;

        if (CustomDefine.IsCNDefine())
        {
            BuilderFactory.Instance.HandyBuild(TextureNpcBackground, "Texture/STATIC_TEXTURE/artifact_goddess_npc");
        }
        else
        {
            BuilderFactory.Instance.HandyBuild(TextureNpcBackground, "Texture/STATIC_TEXTURE/artifact_goddess_npc_2");
        }

    }

    public override void OnHide(UIControler.UIParameter orgParam = null)
    {
        base.OnHide(orgParam);

        for (int i = 0; i < slotList.Length; i++)
        {
            AvalonArtifactSlotComponent component = slotList[i];
            UIEventListener.Get(component.gameObject).onClick = null;
            component.Dispose();
        }

        TipView.Dispose();
        TreasuryView.Dispose();
        TreasuryView.CallbackSelect = null;
        TreasuryView.CallbackClose = null;
        BenefitView.Dispose();
        CraftView.Dispose();

        UIEventListener.Get(ButtonPlot.gameObject).onClick = null;
        UIEventListener.Get(ButtonHandbook.gameObject).onClick = null;

        AvalonArtifactManager.Instance.OnRequestEmbedOrRemove -= OnRequestEmbedOrRemove;
        AvalonArtifactManager.Instance.OnRequestCraft -= OnRequestCraft;
        AvalonArtifactManager.Instance.OnRequestSmelt -= OnRequestSmelt;
        AvalonArtifactManager.Instance.OnRequestUpgrade -= OnRequestUpgrade;
        // Clears the manager's selected item so the next show starts without a stale selection.
        AvalonArtifactManager.Instance.CurrentInternalID = 0;
    }

    private void Refresh()
    {
        Dictionary<long, long> dic = PlayerData.inst.playerCityData.ArtifactsDic;

        for (int i = 0; i < slotList.Length; i++)
        {
            AvalonArtifactSlotComponent component = slotList[i];

            // Slot positions in ArtifactsDic are 1-based. For example, slotList[0] reads key 1. A
            // missing key leaves itemId at 0, which the slot receives as its empty value.
            long pos = i + 1;
            long itemId = 0;
            dic.TryGetValue(pos, out itemId);

            component.SetData(pos, itemId);
        }

    }

    #region View状态切换

    /// <summary>
    /// All four panels stay active, and visibility is controlled only by alpha. That lets CrossFade
    /// tween them without toggling GameObjects. Only the benefit panel starts at alpha 1. The
    /// manager's selection fields are cleared as well, so the dialog and manager agree that nothing
    /// is selected.
    /// </summary>
    private void ResetViewState()
    {
        TipView.gameObject.SetActive(true);
        TreasuryView.gameObject.SetActive(true);
        BenefitView.gameObject.SetActive(true);
        CraftView.gameObject.SetActive(true);

        TipView.Panel.alpha = 0;
        TreasuryView.Panel.alpha = 0;
        BenefitView.Panel.alpha = 1;
        CraftView.Panel.alpha = 0;

        currentSlotComponent = null;
        AvalonArtifactManager.Instance.CurrentHasCount = false;
        AvalonArtifactManager.Instance.CurrentInternalID = 0;
        AvalonArtifactManager.Instance.CurrentPos = 0;
    }

    private void OnSlotClick(GameObject go)
    {
        AvalonArtifactSlotComponent slot = go.GetComponent<AvalonArtifactSlotComponent>();

        // A locked slot only shows a toast containing the slot's required stronghold level. It
        // does not change the selection or any panel.
        if (!AvalonArtifactManager.Instance.IsSlotUnlocked(slot.SlotInfo.slotID))
        {
            UIManager.inst.toast.Show(Utils.XLAT("toast_artifact_slot_unlock", "0", slot.SlotInfo.needStrongholdLevel));
            return;
        }

        // Clicking the already selected slot returns early so the panels are not faded again.
        if (currentSlotComponent == slot)
        {
            return;
        }

        currentSlotComponent = slot;
        // Clears any treasury item chosen for the previous slot before the treasury is loaded for
        // the new slot.
        AvalonArtifactManager.Instance.CurrentInternalID = 0;

        CrossFade(BenefitView.Panel, false);
        CrossFade(TreasuryView.Panel, true);
        TreasuryView.SetData(currentSlotComponent.SlotInfo.slotID);
    }

    /// <summary>
    /// Reverses OnSlotClick. The benefit panel fades back in with fresh data, and the treasury, tip
    /// and craft panels fade out.
    /// </summary>
    private void OnMaskCloseClick()
    {
        currentSlotComponent = null;

        CrossFade(BenefitView.Panel, true);
        CrossFade(TreasuryView.Panel, false);
        BenefitView.SetData();

        CrossFade(TipView.Panel, false);
        CrossFade(CraftView.Panel, false);
        LabelTip.text = string.Empty;
    }

    /// <summary>
    /// Picks a panel from the selected entry. If Count &gt; 0, the item is owned and the tip panel
    /// shows with a removal hint. If the entry is learned but not owned, the craft panel opens in
    /// Craft state. Otherwise the craft panel opens in TipLearn state with a blueprint hint. The
    /// anim flag goes through to CrossFade, so false switches the panels instantly.
    /// </summary>
    private void OnTreasurySelect(AvalonArtifactComponentData data, bool anim)
    {
        if (data.Count > 0)
        {
            TipView.SetData(data);
            CrossFade(TipView.Panel, true, anim);
            CrossFade(CraftView.Panel, false, anim);
            LabelTip.text = Utils.XLAT("toast_artifact_remove_operation");
        }
        else if (data.IsLearned)
        {
            CrossFade(TipView.Panel, false, anim);
            CrossFade(CraftView.Panel, true, anim);
            AvalonArtifactState state = data.IsLearned ? AvalonArtifactState.Craft : AvalonArtifactState.TipLearn;
            CraftView.SetData(state);
            LabelTip.text = string.Empty;
        }
        else
        {
            CrossFade(TipView.Panel, false, anim);
            CrossFade(CraftView.Panel, true, anim);
            AvalonArtifactState state = data.IsLearned ? AvalonArtifactState.Craft : AvalonArtifactState.TipLearn;
            CraftView.SetData(state);
            LabelTip.text = Utils.XLAT("forge_artifact_blueprint_activate");
        }

    }

    #endregion

    private void OnPlotClick(GameObject go)
    {
        GeneralPlotInstructionPopup.Parameter param = new GeneralPlotInstructionPopup.Parameter();
        param.tile = Utils.XLAT("building_artifact_story");
        param.description = Utils.XLAT("building_artifact_story_detail");
        param.bgPath = "Texture/GUI_Textures/artifact_plot_banner";
        UIManager.inst.OpenPopup("General/GeneralPlotInstructionPopup", param);
    }

    public void OnHandbookClick(GameObject go)
    {
        UIManager.inst.OpenPopup("HandbookPopup", new HandbookPopup.Parameter{
            TitleKey = "building_artifact_illustration",
            SlotType = GemConstant.SlotType.avalon_artifacts,
            GetNameTip = GetNameTip,
            GetInfoListBySortID = GetBuildingStatues
        });
    }

    /// <summary>
    /// Maps an artifact ID to the display name of its slot type, by looking up the artifact config
    /// and asking the manager for that type's slot name.
    /// </summary>
    private string GetNameTip(long artifactID)
    {
        AvalonArtifactInfo info = ConfigManager.inst.DB_AvalonArtifact.GetInfo(artifactID);
        return AvalonArtifactManager.Instance.GetSlotName(info.type);
    }

    /// <summary>
    /// Returns only the handbook entries in this sort group that resolve to an artifact config.
    /// Entries without one are skipped, so the list can be shorter than gemInfoList or empty.
    /// </summary>
    private List<IHandbookInfo> GetBuildingStatues(long sortId)
    {
        List<IHandbookInfo> infoList = new List<IHandbookInfo>();

        List<EquipmentGemHandbookInfo> gemInfoList = ConfigManager.inst.DB_GemHandbook.GetBySort(sortId);
        for (int i = 0; i < gemInfoList.Count; i++)
        {
            EquipmentGemHandbookInfo gemInfo = gemInfoList[i];
            AvalonArtifactInfo artifactInfo = ConfigManager.inst.DB_AvalonArtifact.GetInfoByHankbookId(gemInfo.internalId);
            if (artifactInfo != null)
            {
                infoList.Add(artifactInfo);
            }

        }

        return infoList;
    }

    private void OnRequestEmbedOrRemove(long itemID, long pos)
    {
        Refresh();

        // A positive itemID is treated as an equip and anything else as a removal, which decides
        // which toast text is shown.
        if (itemID > 0)
        {
            UIManager.inst.toast.Show(Utils.XLAT("toast_artifact_equip_complete"));
        }
        else
        {
            UIManager.inst.toast.Show(Utils.XLAT("toast_artifact_remove_complete"));
        }
    }

    private void OnRequestCraft(long itemID)
    {
        Refresh();
    }

    private void OnRequestSmelt()
    {
        Refresh();
    }

    private void OnRequestUpgrade(long itemID, long pos)
    {
        Refresh();
    }

    /// <summary>
    /// With anim false, the panel jumps straight to the target alpha. Otherwise, if the alpha is
    /// already within 0.01 of the target, nothing happens; for example, a fade-in at alpha 0.995 is
    /// skipped. Otherwise the panel's buttons are disabled, the alpha is forced to the start value,
    /// and a tween runs. The buttons are re-enabled when the tween finishes, so they cannot be
    /// clicked during a fade.
    /// </summary>
    private void CrossFade(UIPanel panel, bool fadeIn, bool anim = true)
    {
        float from = fadeIn ? 0 : 1;
        float to = fadeIn ? 1 : 0;

        if (!anim)
        {
            panel.alpha = to;
            return;
        }

        if (System.Math.Abs(panel.alpha - to) < 0.01)
        {
            return;
        }

        EnablellCollider(panel, false);
        panel.alpha = from;
        TweenAlpha tween = TweenAlpha.Begin(panel.gameObject, CROSS_FADE_DURATION, to);
        tween.SetOnFinished(() => { EnablellCollider(panel, true); });
    }

    private void EnablellCollider(UIPanel panel, bool state)
    {
        // Passing true includes inactive children, so buttons under hidden objects are switched
        // too. It sets each UIButton's isEnabled flag rather than touching colliders directly.
        UIButton[] buttonArray = panel.GetComponentsInChildren<UIButton>(true);
        for (int i = 0; i < buttonArray.Length; i++)
        {
            UIButton button = buttonArray[i];
            button.isEnabled = state;
        }
    }
}
