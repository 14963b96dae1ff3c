/*
 * Draws one building slot: the building name and icon, plus a build button when the building is
 * missing. For a built building it shows the glory level, and either the embedded statue with its
 * level and benefit spots or an empty socket. It keeps the slot data and two callbacks, so clicks
 * on the slot or on its build button report back to the dialog.
 */
using System;
using UnityEngine;

public class BuildingStatueSlotView : MonoBehaviour
{
    public UILabel LabelBuildingName;
    public Transform buildingIconTran;
    public UILabel LabelNotBuilt;
    public UIButton ButtonBuild;
    public UILabel LabelBuildingGloryLevel;
    public GameObject slotObj;
    public GameObject GoNotEmbeded;
    public UISprite SpriteEmptyIcon;
    public ItemIconRenderer ItemIcon;
    public UILabel LabelLevel;
    public GameObject GoNotify;
    public GameObject[] GoSpotBackList;
    public GameObject[] GoSpotForeList;
    public GameObject selectObj;

    /// <summary>
    /// Set in SetData and read by the click handlers and by SetSelected.
    /// </summary>
    private BuildingStatueDataVO _dataVO;
    private Action<BuildingStatueDataVO> _onClickSlotView;
    private Action<BuildingInfo> _onClickBuildBtn;

    public void SetData(BuildingStatueDataVO dataVO, Action<BuildingStatueDataVO> onClickSlotView, Action<BuildingInfo> onClickBuildBtn)
    {
        _dataVO = dataVO;
        _onClickSlotView = onClickSlotView;
        _onClickBuildBtn = onClickBuildBtn;

        LabelBuildingName.text = I2.Loc.ScriptLocalization.Get(dataVO.buildingInfo.Building_LOC_ID);
        string iconpath = "Prefab/UI/BuildingPrefab/ui_" + dataVO.buildingInfo.Building_ImagePath + "_l1";
        // The building icon is swapped only when its prefab loads; otherwise the previous icon
        // stays. The path is the building image path with an _l1 suffix.
        GameObject buildingPrefab = AssetManager.Instance.HandyLoad(iconpath, null) as GameObject;
        if (buildingPrefab != null)
        {
            // Old icon children are destroyed before the new one is added, so a reused pooled view
            // never shows two icons.
            for (int i = buildingIconTran.childCount - 1; i >= 0; i--)
            {
                GameObject.Destroy(buildingIconTran.GetChild(i).gameObject);
            }
            GameObject spawnObj = NGUITools.AddChild(buildingIconTran.gameObject, buildingPrefab);
            UI2DSprite spawnUI2DSprite = spawnObj.GetComponent<UI2DSprite>();
            spawnUI2DSprite.depth = 25;
            spawnUI2DSprite.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
            spawnUI2DSprite.height = 196;
        }

        // A null buildingItem means the building is not built: the not-built label and the build
        // button show, and the socket is hidden.
        NGUITools.SetActive(LabelNotBuilt.gameObject, dataVO.buildingItem == null);
        NGUITools.SetActive(ButtonBuild.gameObject, dataVO.buildingItem == null);
        NGUITools.SetActive(slotObj, dataVO.buildingItem != null);

        if (dataVO.buildingItem != null)
        {
            LabelBuildingGloryLevel.text = Utils.XLAT("id_prestige_level") + " " + dataVO.buildingItem.mGloryLevel.ToString();

            BuildingStatueInfo statueInfo = BuildingStatueManager.Instance.GetStatueInfoByBuildingID(dataVO.buildingItem.mID);
            NGUITools.SetActive(ItemIcon.gameObject, statueInfo != null);
            NGUITools.SetActive(GoNotEmbeded, statueInfo == null);
            if (statueInfo != null)
            {
                ItemIcon.SetData(statueInfo.itemID);
                LabelLevel.text = "+" + statueInfo.Level.ToString();
                // The +level label shows only when the level is above 0 and
                // IsNewUpgradeThenQuality is false for this statue.
                NGUITools.SetActive(LabelLevel.gameObject, statueInfo.Level > 0 && !BuildingStatueManager.Instance.IsNewUpgradeThenQuality(statueInfo.InternalID));
                // Spot i shows its front object when benefit i is unlocked for this statue and
                // building type, and its back object otherwise. GoSpotForeList must be at least as
                // long as GoSpotBackList.
                for (int i = 0; i < GoSpotBackList.Length; i++)
                {
                    bool unlocked = BuildingStatueManager.Instance.IsBenefitUnlocked(statueInfo.internalId, dataVO.buildingInfo.Type,i);
                    NGUITools.SetActive(GoSpotForeList[i], unlocked);
                    NGUITools.SetActive(GoSpotBackList[i], !unlocked);
                }
            }
            else
            {
                for (int i = 0; i < GoSpotBackList.Length; i++)
                {
                    NGUITools.SetActive(GoSpotForeList[i], false);
                    NGUITools.SetActive(GoSpotBackList[i], false);
                }
                // The empty socket sprite is chosen by slot type; for example, type 3 uses
                // icon_building_statue_add_3.
                SpriteEmptyIcon.spriteName = "icon_building_statue_add_" + dataVO.statueType.ToString();
            }
        }
        else
        {
            LabelBuildingGloryLevel.text = string.Empty;
        }

        NGUITools.SetActive(GoNotify, BuildingStatueManager.Instance.HaveRedPoint(dataVO));
    }

    public void SetSelected(BuildingStatueDataVO selectDataVO)
    {
        // Matches by building internalId rather than by reference, so a refreshed data object
        // still highlights the right slot.
        NGUITools.SetActive(selectObj, selectDataVO.buildingInfo.internalId == _dataVO.buildingInfo.internalId);
    }

    /// <summary>
    /// NGUI calls OnClick when this object's collider is clicked, and the handler reports the slot
    /// to the dialog.
    /// </summary>
    private void OnClick()
    {
        if (_onClickSlotView != null)
        {
            _onClickSlotView(_dataVO);
        }
    }

    public void OnClickBuildBtn()
    {
        if (_onClickBuildBtn != null)
        {
            _onClickBuildBtn(_dataVO.buildingInfo);
        }
    }
}
