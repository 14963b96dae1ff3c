/*
 * Hosts the shared screen that switches between activation and crafting for the entry selected in
 * AvalonArtifactManager, fills the "from" and "to" icons and the confirm button, and sends the
 * learn or craft request. Init sets up both subviews, wires the button and subscribes to the
 * manager's OnRequestLearn and OnRequestCraft events. Dispose undoes all of these, so the
 * singleton manager does not keep handlers for a closed screen. SetData reads CurrentInternalID at
 * call time, so the selection must be made before calling it. The chosen state is stored and
 * decides both the icon setup and what the confirm click does.
 */
using UnityEngine;

public class AvalonArtifactActivationOrCrafting : MonoBehaviour
{
    public AvalonArtifactCraftIconComponent IconFrom;
    public AvalonArtifactCraftIconComponent IconTo;
    public UILabel LabelPos;
    public UILabel LabelDesc;
    public UIButton ButtonConfirm;
    public UILabel LabelButton;
    public AvalonArtifactCrafting craftView;
    public AvalonArtifactActivation activationView;

    /// <summary>
    /// Set by SetData and read later by UpdateIcons and OnConfirmClick, so the button acts on the
    /// mode shown last.
    /// </summary>
    AvalonArtifactState state;
    IHandbookInfo avalonInfo;
    ItemStaticInfo itemInfo;
    UIPanel panel;

    /// <summary>
    /// Looks up the UIPanel once on first access and caches it for later reads.
    /// </summary>
    public UIPanel Panel
    {
        get
        {
            if (panel == null)
            {
                panel = GetComponent<UIPanel>();
            }
            return panel;
        }
    }

    public void Init()
    {
        activationView.Init();
        craftView.Init();

        UIEventListener.Get(ButtonConfirm.gameObject).onClick = OnConfirmClick;

        AvalonArtifactManager.Instance.OnRequestLearn += new System.Action<long>(OnRequestLearn);
        AvalonArtifactManager.Instance.OnRequestCraft += new System.Action<long>(OnRequestCraft);
    }

    public void Dispose()
    {
        activationView.Dispose();
        craftView.Dispose();

        UIEventListener.Get(ButtonConfirm.gameObject).onClick = null;

        // Removal works with a new delegate because C# delegates with the same target and method
        // compare equal.
        AvalonArtifactManager.Instance.OnRequestLearn -= new System.Action<long>(OnRequestLearn);
        AvalonArtifactManager.Instance.OnRequestCraft -= new System.Action<long>(OnRequestCraft);
    }

    public void SetData(AvalonArtifactState state)
    {
        this.state = state;
        // The entry comes from the manager's current selection, not from a parameter, and its item
        // row is then fetched from DB_Items by ItemID.
        avalonInfo = AvalonArtifactManager.Instance.GetInfo(AvalonArtifactManager.Instance.CurrentInternalID);
        itemInfo = ConfigManager.inst.DB_Items.GetItem(avalonInfo.ItemID);

        if (LabelPos != null)
        {
            LabelPos.text = AvalonArtifactManager.Instance.GetSlotName(avalonInfo.Type);
        }

        // Runs before the subview's SetData and after state is assigned, because it branches on
        // that state.
        UpdateIcons();

        // Only one subview is active at a time; a state that is neither value leaves both subviews
        // as they were.
        if (state == AvalonArtifactState.Activation)
        {
            NGUITools.SetActive(activationView.gameObject, true);
            NGUITools.SetActive(craftView.gameObject, false);

            activationView.SetData(avalonInfo, itemInfo);
        }
        else if (state == AvalonArtifactState.Crafting)
        {
            NGUITools.SetActive(activationView.gameObject, false);
            NGUITools.SetActive(craftView.gameObject, true);

            craftView.SetData(avalonInfo, itemInfo);
        }
    }

    /// <summary>
    /// Both icons always show the same item texture. Activation shows the scroll sprite on both
    /// icons and the mask only on the "from" icon, sets the description text and labels the button
    /// for activating. Crafting shows the scroll only on the "from" icon, hides both masks, clears
    /// the description and labels the button for forging.
    /// </summary>
    void UpdateIcons()
    {
        BuilderFactory.Instance.HandyBuild(IconFrom.TexIcon, itemInfo.ImagePath, null, true, true, string.Empty);
        BuilderFactory.Instance.HandyBuild(IconTo.TexIcon, itemInfo.ImagePath, null, true, true, string.Empty);
        if (state == AvalonArtifactState.Activation)
        {
            IconFrom.LabelName.text = itemInfo.LocName;
            IconFrom.LabelName.color = EquipmentManager.Instance.GetColorWithQuality(avalonInfo.ItemInfo.Quality);
            IconTo.LabelName.text = itemInfo.LocName;
            IconTo.LabelName.color = EquipmentManager.Instance.GetColorWithQuality(avalonInfo.ItemInfo.Quality);

            BuilderFactory.Instance.HandyBuild(IconFrom.TexFrame, avalonInfo.ItemInfo.QualityImagePath, null, true, true, string.Empty);
            BuilderFactory.Instance.HandyBuild(IconTo.TexFrame, avalonInfo.ItemInfo.QualityImagePath, null, true, true, string.Empty);

            Utils.SetActive(IconFrom.SpriteScroll.gameObject, true);
            Utils.SetActive(IconTo.SpriteScroll.gameObject, true);
            Utils.SetActive(IconFrom.SpriteMask.gameObject, true);
            Utils.SetActive(IconTo.SpriteMask.gameObject, false);

            if (LabelDesc != null)
            {
                // Both AvalonType branches set the same localization key; any other type leaves
                // the previous text.
                if (AvalonArtifactManager.Instance.AvalonType == AvalonType.Artifacts)
                {
                    LabelDesc.text = Utils.XLAT("forge_artifact_activate_detail");
                }
                else if (AvalonArtifactManager.Instance.AvalonType == AvalonType.Emblem)
                {
                    LabelDesc.text = Utils.XLAT("forge_artifact_activate_detail");
                }
            }

            LabelButton.text = Utils.XLAT("id_activate_button");
        }
        else if (state == AvalonArtifactState.Crafting)
        {
            IconFrom.LabelName.text = itemInfo.LocName;
            IconFrom.LabelName.color = EquipmentManager.Instance.GetColorWithQuality(avalonInfo.ItemInfo.Quality);
            IconTo.LabelName.text = itemInfo.LocName;
            IconTo.LabelName.color = EquipmentManager.Instance.GetColorWithQuality(avalonInfo.ItemInfo.Quality);

            BuilderFactory.Instance.HandyBuild(IconFrom.TexFrame, avalonInfo.ItemInfo.QualityImagePath, null, true, true, string.Empty);
            BuilderFactory.Instance.HandyBuild(IconTo.TexFrame, avalonInfo.ItemInfo.QualityImagePath, null, true, true, string.Empty);

            Utils.SetActive(IconFrom.SpriteScroll.gameObject, true);
            Utils.SetActive(IconTo.SpriteScroll.gameObject, false);
            Utils.SetActive(IconFrom.SpriteMask.gameObject, false);
            Utils.SetActive(IconTo.SpriteMask.gameObject, false);

            if (LabelDesc != null)
            {
                LabelDesc.text = string.Empty;
            }

            LabelButton.text = Utils.XLAT("id_forge");
        }
    }

    /// <summary>
    /// When the manager reports that the needed resources are missing, no request is sent; instead
    /// the no-resource popup opens with the current state. On success, the popups come from the
    /// manager's events, not from this click.
    /// </summary>
    void OnConfirmClick(GameObject go)
    {
        if (state == AvalonArtifactState.Activation)
        {
            if (AvalonArtifactManager.Instance.CanActivate())
            {
                AvalonArtifactManager.Instance.RequestLearn(itemInfo.internalId);
            }
            else
            {
                UI.UIManager.inst.OpenPopup("AvalonArtifact/AvalonArtifactNoResPopup", new AvalonArtifactNoResPopup.Parameter() { state = state });
            }
        }
        else if (state == AvalonArtifactState.Crafting)
        {
            if (AvalonArtifactManager.Instance.CanCraft())
            {
                // The manager flag is set before RequestCraft is sent, so anything the request
                // reads already sees it.
                AvalonArtifactManager.Instance.CurrentHasCount = true;
                AvalonArtifactManager.Instance.RequestCraft(itemInfo.internalId);
            }
            else
            {
                UI.UIManager.inst.OpenPopup("AvalonArtifact/AvalonArtifactNoResPopup", new AvalonArtifactNoResPopup.Parameter() { state = state });
            }
        }
    }

    /// <summary>
    /// The itemID argument is not used; any completed learn opens the activation success popup
    /// while this screen is subscribed.
    /// </summary>
    void OnRequestLearn(long itemID)
    {
        UI.UIManager.inst.OpenPopup("AvalonArtifact/AvalonArtifactActivateSuccessPopup", null);
    }

    void OnRequestCraft(long itemID)
    {
        UI.UIManager.inst.OpenPopup("AvalonArtifact/AvalonArtifactSuccessPopup", new AvalonArtifactSuccessPopup.Parameter { IsCrafting = true, IsEquipped = false });
    }
}
