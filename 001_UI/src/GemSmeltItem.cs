/*
 * Shows one stack of identical gems as a list cell, either as a selected entry with a minus button
 * (SetLeftData) or as an available entry with a selection marker (SetRightData). Clicks hand back
 * the stack stored by the most recent Set call to the matching callback.
 */
using System;
using DB;
using UnityEngine;

public class GemSmeltItem : MonoBehaviour
{
    public UITexture frameTexture;
    public UITexture iconTexture;
    public UILabel levelLabel;
    public UILabel amountLabel;
    public UITexture purityIconTexture;
    public UILabel purityLabel;
    public GameObject minusObj;
    public GameObject selectObj;

    private System.Action<OverlapGemData> _onClickMinus;
    private System.Action<OverlapGemData> _onClick;

    private OverlapGemData _overlapGemData;

    public void SetLeftData(OverlapGemData overGemData, System.Action<OverlapGemData> onClickMinus)
    {
        _overlapGemData = overGemData;
        _onClickMinus = onClickMinus;
        SetData(overGemData);
        NGUITools.SetActive(minusObj, true);
        NGUITools.SetActive(selectObj, false);
    }

    public void SetRightData(OverlapGemData overGemData, System.Action<OverlapGemData> onClick, bool select)
    {
        _overlapGemData = overGemData;
        _onClick = onClick;
        SetData(overGemData);

        NGUITools.SetActive(minusObj, false);
        NGUITools.SetActive(selectObj, select);
    }

    /// <summary>
    /// Uses the first gem as the stack's representative, since all gems in a stack share ConfigId,
    /// Level and Exp. gemDataList must not be empty.
    /// </summary>
    private void SetData(OverlapGemData overlapGemData)
    {
        GemData gemData = overlapGemData.gemDataList[0];
        ConfigEquipmentGemInfo configGem = ConfigManager.inst.DB_EquipmentGem.GetData(gemData.ConfigId);
        BuilderFactory.Instance.HandyBuild(frameTexture, Utils.GetQualityImagePath((int)configGem.quality), null, true, true, string.Empty);
        BuilderFactory.Instance.HandyBuild(iconTexture, configGem.IconPath, null, true, true, string.Empty);
        // The level is hidden for level 0 or below, and for a level-1 gem that GemManager reports
        // as new. Otherwise it shows, e.g., "+3".
        if (gemData.Level <= 0 || (gemData.Level == 1 && GemManager.Instance.IsNewGem(gemData.ConfigId)))
        {
            NGUITools.SetActive(levelLabel.gameObject, false);
        }
        else
        {
            NGUITools.SetActive(levelLabel.gameObject, true);
            levelLabel.text = "+" + gemData.Level;
        }
        // The amount is the sum over the stack, so counts [3, 2] show "5".
        long totalCount = 0;
        for (int i = 0; i < overlapGemData.countList.Count; i++)
        {
            totalCount += overlapGemData.countList[i];
        }
        amountLabel.text = totalCount.ToString();
        // The purity icon and value appear only when the gem carries Exp above zero.
        NGUITools.SetActive(purityIconTexture.gameObject, gemData.Exp > 0);
        if (gemData.Exp > 0)
        {
            ItemStaticInfo itemStaticInfo = ConfigManager.inst.DB_Items.GetItem("item_equipment_gem_purity");
            BuilderFactory.Instance.HandyBuild(purityIconTexture, itemStaticInfo.ImagePath, null, true, true, string.Empty);
            purityLabel.text = gemData.Exp.ToString();
        }
    }

    /// <summary>
    /// Invokes the callback only if one was set; a cell filled only by SetLeftData has no _onClick.
    /// </summary>
    public void OnClick()
    {
        if (_onClick != null)
            _onClick(_overlapGemData);
    }

    public void OnClickMinus()
    {
        if (_onClickMinus != null)
            _onClickMinus(_overlapGemData);
    }
}
