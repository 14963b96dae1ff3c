/*
 * Shows the result of making or upgrading an artifact: the item icon, tier label, benefits and a
 * title and button text chosen by the success type. After a make it first shows only the effect
 * object and brings back the content root after the configured delay through a coroutine. Awake
 * hides the effect so it only appears when the make animation runs.
 */
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using UI;


public class HeroArtifactSuccessMainView : MonoBehaviour 
{
    public UILabel label;

    public ItemStaticInfoComponent itemComponent;
    public UITexture subscriptTexture;
    public UILabel stageLabel;

    public LoadPrefabPool benefitsLoad;

    public UITable table;
    public UIScrollView scrollView;

    public UILabel btnLabel;

    public GameObject effectObj;

    public GameObject rootObj;

    /// <summary>
    /// Delay in seconds between starting the make effect and showing the content root again.
    /// </summary>
    public float time;

    #region life cycle

    private void Awake()
    {
        NGUITools.SetActive(effectObj, false);
    }
    #endregion

    #region public function

    /// <summary>
    /// Content is filled and the table laid out before the scroll view is reset, so the reset uses
    /// the final layout. Only MakeSuccess starts the animation; LevelUpSuccess shows everything at
    /// once.
    /// </summary>
    public void SetData(HeroArtifactSuccessType successType, ParliamentHeroArtifactInfo heroArtifactInfo)
    {
        itemComponent.SetData(heroArtifactInfo.itemInternalId);
        BuilderFactory.Instance.Build(subscriptTexture, heroArtifactInfo.SubscriptImage);
        stageLabel.text = Utils.XLAT("help_weapon_quality_tier", 0, heroArtifactInfo.stage);

        EquipmentLordBenefitsInfo info = benefitsLoad.GetSpawnCount<EquipmentLordBenefitsInfo>();
        info.SetData(heroArtifactInfo.benefits);

        table.Reposition();
        scrollView.ResetPosition();

        string labelValue = string.Empty;
        switch(successType)
        {
            case HeroArtifactSuccessType.LevelUpSuccess:
                labelValue = Utils.XLAT("hero_weapon_upgrade_successful");
                btnLabel.text = Utils.XLAT("id_uppercase_confirm");
                break;
            case HeroArtifactSuccessType.MakeSuccess:
                labelValue = Utils.XLAT("hero_weapon_craft_successful_title");
                btnLabel.text = Utils.XLAT("hero_weapon_equip_now");
                PlayAnimation();
                break;
        }
        label.text = labelValue;

    }

    #endregion

    /// <summary>
    /// Hides the content root and shows the effect, then waits in WaitPlayAnimation; the effect
    /// object stays active when the root comes back.
    /// </summary>
    private void PlayAnimation()
    {
        NGUITools.SetActive(rootObj, false);
        NGUITools.SetActive(effectObj, true);

        StartCoroutine(WaitPlayAnimation());
    }

    private IEnumerator WaitPlayAnimation()
    {
        yield return new WaitForSeconds(time);

        NGUITools.SetActive(rootObj, true);
    }
}
