/*
 * Popup shown after making or upgrading an artifact. OnOpen takes the success type and artifact
 * from an OpenParameter and fills the main view; the confirm button equips a newly made artifact
 * through HeroArtifactManager and then closes the popup.
 */
using UI;
using UnityEngine;


public class HeroArtifactSuccessPopup : Popup
{
    public class OpenParameter : Popup.PopupParameter
    {
        public HeroArtifactSuccessType successType;
        public ParliamentHeroArtifactInfo heroArtifactInfo;
    }

    private HeroArtifactSuccessType _successType;
    private ParliamentHeroArtifactInfo _heroArtifactInfo;
    public HeroArtifactSuccessMainView mainView;

    #region pop up interface

    /// <summary>
    /// orgParam must be an OpenParameter; anything else leaves parameter null and the next line
    /// throws.
    /// </summary>
    public override void OnOpen(UIControler.UIParameter orgParam = null)
    {
        base.OnOpen(orgParam);
        OpenParameter parameter = orgParam as OpenParameter;

        _successType = parameter.successType;
        _heroArtifactInfo = parameter.heroArtifactInfo;

        // The popup object is activated before the view is filled; on a make success the view
        // starts a coroutine, which Unity only runs on an active GameObject.
        NGUITools.SetActive(gameObject, true);

        mainView.SetData(_successType, _heroArtifactInfo);
    }

    public override void OnClose(UIControler.UIParameter orgParam)
    {
        base.OnClose(orgParam);
    }
    #endregion

    #region inner function

    /// <summary>
    /// After a make the confirm button equips the new artifact; after an upgrade it does nothing
    /// extra. The popup closes in both cases, without waiting for the equip response.
    /// </summary>
    public void OnClickSureBtn()
    {
        switch(_successType)
        {
            case HeroArtifactSuccessType.LevelUpSuccess:
                break;
            case HeroArtifactSuccessType.MakeSuccess:
                HeroArtifactManager.Instance.SendRequestEquipArtifact(_heroArtifactInfo, EquipmentLordDataVO.HandleState.equip);
                break;
        }

        OnClickCloseBtn();
    }
    #endregion
}
