using System;
using UnityEngine;

/// <summary>
/// One card of a treasury or handbook list (artifact, emblem or gem): worn, in the bag (with its
/// count), learned, or not yet learned (masked, "can activate" when the learning item is at hand).
/// A click reports the card to CallbackClick.
/// </summary>
public class AvalonArtifactComponent : MonoBehaviour
{
    public UITexture TexArtifact;
    public UITexture TexFrame;
    public UISprite SpriteScroll;
    public UILabel LabelLevel;
    public UILabel LabelEquipped;
    public UISprite SpriteTextBackground;
    public GameObject GoSelected;
    public GameObject GoNotify;
    public GameObject GoMask;

    public Action<AvalonArtifactComponent, bool> CallbackClick;

    public AvalonArtifactComponentData Data
    {
        get;
        private set;
    }

    public void Init()
    {
        UIEventListener.Get(gameObject).onClick = OnSelfClick;
    }

    public void SetData(AvalonArtifactComponentData data)
    {
        Data = data;
        IHandbookInfo info = data.ArtifactInfo;
        AvalonArtifactManager manager = AvalonArtifactManager.GetInstance(info.AvalonType);
        bool isEquiped = data.Pos > 0;
        bool isInBag = data.Count > 0;
        bool isLearned = data.IsLearned;
        // A gem card shows the gem's own level; the others the entry's level.
        long level = data.gemData != null ? data.gemData.Level : info.Level;

        if (isEquiped)
        {
            LabelEquipped.text = Utils.XLAT("id_equipped");
        }
        else if (isInBag)
        {
            LabelEquipped.text = data.Count.ToString();
        }
        else if (!isLearned && manager.CanActivate(info.InternalID))
        {
            LabelEquipped.text = Utils.XLAT("id_can_activate");
        }
        else
        {
            LabelEquipped.text = string.Empty;
        }
        Utils.SetActive(SpriteTextBackground.gameObject, LabelEquipped.text != string.Empty);
        Utils.SetActive(GoMask, !isEquiped && !isInBag && !isLearned);
        Utils.SetActive(SpriteScroll.gameObject, !isEquiped && !isInBag);
        LabelLevel.text = "+" + level;
        NGUITools.SetActive(LabelLevel.gameObject, (isEquiped || isInBag) && level > 0);
        Utils.SetActive(GoNotify, (isEquiped || isInBag) && info.NextLevelID > 0 &&
            (data.gemData != null ? manager.CanUpgrade(info.InternalID, data.gemData) : manager.CanUpgrade(info.InternalID)));

        ItemStaticInfo itemInfo = data.ItemInfo;
        if (itemInfo != null)
        {
            BuilderFactory.Instance.Build(TexArtifact, itemInfo.ImagePath);
            BuilderFactory.Instance.Build(TexFrame, itemInfo.QualityImagePath);
        }
    }

    /// <summary>Highlights the card holding exactly that data.</summary>
    public void Select(AvalonArtifactComponentData data)
    {
        GoSelected.SetActive(data == Data);
    }

    private void OnSelfClick(GameObject go)
    {
        if (null != CallbackClick)
            CallbackClick(this, true);
    }
}
