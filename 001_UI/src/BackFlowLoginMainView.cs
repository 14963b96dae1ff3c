/*
 * Lays out the return-welcome pages: a reward page, a limited-package page and a buff page, with
 * arrows, page dots and a confirm button. The page count is the number of these three parts that
 * have data, and the index chooses which panel shows. Every SetData call hides all three panels
 * and then shows at most one. Only the first call plays the delayed reveal of rootObj.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BackFlowLoginMainView : MonoBehaviour
{
    public UILabel label;
    public GameObject leftBtn;
    public GameObject rightBtn;
    public BackFlowLoginReward rewardInfo;
    public BackFlowLoginBenefit benefitInfo;
    public BackFlowLoginLimitPackage limitPackageInfo;
    public GameObject knowBtnObj;
    public GameObject[] pointArray;
    public GameObject rootObj;
    public float time;
    private bool _first = false;

    public void SetData(int curIndex, BackFlowData backFlowData,Action onKingdomBuffFinished)
    {
        label.text = string.Format(Utils.XLAT("event_return_welcome_description"), PlayerData.inst.userData.userName);
        int maxBackFlowData = GetMaxBackFlowData(backFlowData);
        // Arrows show only when there is more than one page: left when not on the first page,
        // right when not on the last.
        NGUITools.SetActive(leftBtn, maxBackFlowData > 1 && curIndex > 0);
        NGUITools.SetActive(rightBtn, maxBackFlowData > 1 && curIndex < maxBackFlowData - 1);

        NGUITools.SetActive(rewardInfo.gameObject, false);
        NGUITools.SetActive(benefitInfo.gameObject, false);
        NGUITools.SetActive(limitPackageInfo.gameObject, false);

        // Index 0 is always the reward page. Index 1 is the package page when packages exist,
        // otherwise the buff page. Index 2 is reached only when all three parts exist, so it is
        // the buff page. For example, reward plus buffs and no packages gives two pages, and index
        // 1 shows the buffs.
        switch (curIndex)
        {
            case 0:
                NGUITools.SetActive(rewardInfo.gameObject, true);
                rewardInfo.SetData(backFlowData.rewardGroupId, backFlowData.rewardInfo);
                break;
            case 1:
                if(backFlowData.packageList != null && backFlowData.packageList.Count > 0)
                {
                    NGUITools.SetActive(limitPackageInfo.gameObject, true);
                    limitPackageInfo.SetData(backFlowData.packageList);
                }
                else if(backFlowData.buffDataList != null && backFlowData.buffDataList.Count > 0)
                {
                    NGUITools.SetActive(benefitInfo.gameObject, true);
                    benefitInfo.SetData(backFlowData.buffDataList, onKingdomBuffFinished);
                }
                break;
            case 2:
                if(backFlowData.buffDataList != null && backFlowData.buffDataList.Count > 0)
                {
                    NGUITools.SetActive(benefitInfo.gameObject, true);
                    benefitInfo.SetData(backFlowData.buffDataList, onKingdomBuffFinished);
                }
                break;
        }

        // pointArray holds pairs: an even slot is the dot for the current page and the next odd
        // slot is the dot for any other page, so its length must be even. With 2 pages and index
        // 1, pair 0 shows its odd dot, pair 1 shows its even dot, and pair 2 (i = 4, not below 4)
        // hides both.
        for (int i = 0, count = pointArray.Length; i < count; i += 2)
        {
            NGUITools.SetActive(pointArray[i], i < 2 * maxBackFlowData && curIndex == i / 2);
            NGUITools.SetActive(pointArray[i + 1], i < 2 * maxBackFlowData && curIndex != i / 2);
        }

        // The confirm button shows only on the last page.
        NGUITools.SetActive(knowBtnObj, curIndex == maxBackFlowData - 1);
        PlayAnimation();
    }

    /// <summary>
    /// _first stays true afterwards, so later page changes skip the hide-and-wait step.
    /// </summary>
    void PlayAnimation()
    {
        if(!_first)
        {
            NGUITools.SetActive(rootObj, false);
            StartCoroutine(WaitPlayAnimation());
            _first = true;
        }
    }

    IEnumerator WaitPlayAnimation()
    {
        yield return new WaitForSeconds(time);
        NGUITools.SetActive(rootObj, true);
    }

    /// <summary>
    /// Counts a reward page when rewardInfo is set, and a page for each of the buff and package
    /// lists when non-empty, giving 0 to 3. The popup uses this count to keep its index in range.
    /// </summary>
    public int GetMaxBackFlowData(BackFlowData backFlowData)
    {
        int max = 0;
        if(backFlowData.rewardInfo != null)
        {
            max++;
        }
        if (backFlowData.buffDataList != null && backFlowData.buffDataList.Count > 0)
        {
            max++;
        }
        if (backFlowData.packageList != null && backFlowData.packageList.Count > 0)
        {
            max++;
        }
        return max;
    }

    public void Dispose(Action onKingdomBuffFinished)
    {
        benefitInfo.Dispose(onKingdomBuffFinished);
        limitPackageInfo.Dispose();
    }
}
