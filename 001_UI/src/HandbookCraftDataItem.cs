/*
 * Renders one cell of the handbook grid and reports clicks on it to the caller. SetData picks one
 * of four display states in priority order: equipped, held in the bag, learned, or locked. It sets
 * the labels, mask and scroll sprite for that state, then shows the notify marker when the manager
 * reports an action is available. The click handler is bound only once and reads Data when
 * clicked, so it reports the data from the latest SetData.
 */
using System;
using UnityEngine;


public class HandbookCraftDataItem : MonoBehaviour
{
    private static AvalonArtifactComponent current = null;

    private Action<AvalonArtifactComponentData> CallbackClick;

    public UITexture TexArtifact;                //主Icon
    public UITexture TexFrame;                   //品质Frame
    public UISprite SpriteScroll;
    public UILabel LabelLevel;                   //级别
    public UILabel LabelEquipped;
    public UISprite SpriteTextBackground;
    public GameObject GoSelected;
    public GameObject GoNotify;
    public GameObject GoMask;

    private bool _isFirst = true;

    /// <summary>
    /// Replaced on each SetData call; Select compares against it to decide the highlight.
    /// </summary>
    public AvalonArtifactComponentData Data
    {
        get;
        private set;
    }

    public void SetData(AvalonArtifactComponentData data,HandbookManager manager, Action<AvalonArtifactComponentData> callbackClick)
    {
        Data = data;
        CallbackClick = callbackClick;
        bool haveBetterThan = false;

        // A Pos above zero counts as equipped and takes priority over any bag count, so an
        // equipped item with Count 3 still shows the equipped label.
        bool isEquiped = data.Pos > 0;
        bool isInBag = data.Count > 0 && !isEquiped;
        // Worked out up front because the locked state uses it for both its label and the label's
        // background.
        bool canActivate = manager.CanActivate(data.ArtifactInfo);
        if(isEquiped)
        {
            LabelEquipped.alignment = NGUIText.Alignment.Center;
            LabelEquipped.text = Utils.XLAT("id_equipped");
            LabelLevel.text = "+" + Data.ArtifactInfo.Level.ToString();
            Utils.SetActive(SpriteTextBackground.gameObject, true);
            Utils.SetActive(GoMask, false);
            Utils.SetActive(SpriteScroll.gameObject, false);
            // The +level text appears only when the level is above zero and
            // IsNewUpgradeThenQuality is false, meaning the handbook sort stage is below
            // ENOUGH_PRODUCT.
            NGUITools.SetActive(LabelLevel.gameObject, data.ArtifactInfo.Level > 0 && !manager.IsNewUpgradeThenQuality(data.ArtifactInfo.InternalID));
            haveBetterThan = manager.CanUpgrade(data.ArtifactInfo);
            // Building statues replace the generic equipped text with their own key.
            if(manager.CurrentAvalonType == AvalonType.BuildingStatue)
            {
                LabelEquipped.text = Utils.XLAT("building_statue_current_embed");
            }
        }
        else if(isInBag)
        {
            LabelEquipped.alignment = NGUIText.Alignment.Right;
            // Shows the stack size right-aligned; for example, 3 in the bag gives the label 3.
            LabelEquipped.text = data.Count.ToString();
            LabelLevel.text = "+" + Data.ArtifactInfo.Level.ToString();
            Utils.SetActive(SpriteTextBackground.gameObject, true);
            Utils.SetActive(GoMask, false);
            Utils.SetActive(SpriteScroll.gameObject, false);
            NGUITools.SetActive(LabelLevel.gameObject, data.ArtifactInfo.Level > 0 && !manager.IsNewUpgradeThenQuality(data.ArtifactInfo.InternalID));
            haveBetterThan = manager.CanUpgrade(data.ArtifactInfo);
        }
        else if (data.IsLearned)
        {
            LabelEquipped.text = string.Empty;
            Utils.SetActive(SpriteTextBackground.gameObject, false);
            Utils.SetActive(GoMask, false);
            Utils.SetActive(SpriteScroll.gameObject, true);
            Utils.SetActive(LabelLevel.gameObject, true);
            // The stage fills argument 0 of the score text, and a stage of 0 leaves the label
            // empty.
            LabelLevel.text = data.ArtifactInfo.Stage > 0 ? Utils.XLAT("item_gemstone_score", "0", data.ArtifactInfo.Stage.ToString()) : string.Empty;
            // The marker needs the item to be craftable and the manager not to report enough
            // better products already.
            haveBetterThan = manager.CanCraft(data.ArtifactInfo) && !manager.HaveEnoughBetterProduct(data.ArtifactInfo);
        }
        else
        {
            LabelEquipped.alignment = NGUIText.Alignment.Center;
            LabelEquipped.text = canActivate ? Utils.XLAT("id_can_activate") : string.Empty;
            Utils.SetActive(SpriteTextBackground.gameObject, canActivate);
            Utils.SetActive(GoMask, true);
            Utils.SetActive(SpriteScroll.gameObject, true);
            Utils.SetActive(LabelLevel.gameObject, true);
            LabelLevel.text = data.ArtifactInfo.Stage > 0 ? Utils.XLAT("item_gemstone_score", "0", data.ArtifactInfo.Stage.ToString()) : string.Empty;
            // Same rule as the learned state, but gated on activation, which also requires holding
            // enough of the learning item.
            haveBetterThan = manager.CanActivate(data.ArtifactInfo) && !manager.HaveEnoughBetterProduct(data.ArtifactInfo);
        }
        
        Utils.SetActive(GoNotify, haveBetterThan);

        BuilderFactory.Instance.Build(TexArtifact, data.ItemInfo.ImagePath);
        BuilderFactory.Instance.Build(TexFrame, data.ItemInfo.QualityImagePath);

        // Binding once is enough, because the handler reads the current Data and CallbackClick
        // rather than the values present at bind time.
        if (_isFirst)
        {
            UIEventListener.Get(gameObject).onClick = OnSelfClick;
            _isFirst = false;
        }
    }

    public void Select(AvalonArtifactComponentData data)
    {
        // Compares with ==, so only the cell whose Data matches the passed value shows as
        // selected.
        GoSelected.SetActive(data == Data);
    }

    private void OnSelfClick(GameObject go)
    {
        // Does nothing if SetData was given no callback.
        if (null != CallbackClick)
            CallbackClick(Data);
    }
}
