/*
 * Draws one milestone on the score reward track at the position GoldBoxMainView computes. An item
 * reward shows its frame, icon, count and a tick once claimed; otherwise an open or closed box
 * shows the claim state. The label shows the required score, the connecting line is hidden on the
 * last milestone, and clicking opens the score reward list popup for this reward.
 */
using DB;
using UI;
using UnityEngine;

public class GoldBoxScoreRewardItem : MonoBehaviour
{
    public GameObject lineObj;

    public GameObject itemObj;
    public UITexture frameTexture;
    public UITexture iconTexture;
    public UILabel amountLabel;
    public GameObject ticObj;

    public GameObject boxObj;
    public GameObject openBoxObj;
    public GameObject closeBoxObj;

    public GameObject effectObj;

    public UILabel label;

    private GoldenBoxScoreRewardInfo _rewardInfo;

    public void SetData(GoldenBoxScoreRewardInfo rewardInfo, GoldBoxData goldBoxData, Vector3 localPos, bool isLast)
    {
        _rewardInfo = rewardInfo;

        transform.localPosition = localPos;
        bool hasGet = goldBoxData.HaveGetScoreReward(rewardInfo.internalId);
        bool enough = goldBoxData.score >= rewardInfo.scoreReq;

        ItemStaticInfo itemStaticInfo = rewardInfo.itemInfo;
        NGUITools.SetActive(itemObj.gameObject, null != itemStaticInfo);
        NGUITools.SetActive(boxObj.gameObject, null == itemStaticInfo);
        if (null != itemStaticInfo)
        {
            //设置底图
            BuilderFactory.Instance.Build(frameTexture, itemStaticInfo.QualityImagePath);
            BuilderFactory.Instance.Build(iconTexture, itemStaticInfo.ImagePath);
            amountLabel.text = rewardInfo.showItemCount.ToString();
            NGUITools.SetActive(ticObj, hasGet);
        }
        else
        {
            NGUITools.SetActive(openBoxObj, hasGet);
            NGUITools.SetActive(closeBoxObj, !hasGet);
        }
        // The effect marks a reward that is reached but not yet claimed: score 400 against
        // scoreReq 300 shows it until the reward is claimed.
        NGUITools.SetActive(effectObj, !hasGet && enough);

        label.text = rewardInfo.scoreReq.ToString();
        NGUITools.SetActive(lineObj, !isLast);
    }

    void OnClick()
    {
        GBScoreRewardListPopup.Parameter parameter = new GBScoreRewardListPopup.Parameter();
        parameter.reward_id = _rewardInfo.internalId;
        UIManager.inst.OpenPopup("GoldBox/GBScoreRewardListPopup", parameter);
    }
}
