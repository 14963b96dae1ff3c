/*
 * Opens the wish history for one layer. OnOpen reads the fortune herald data passed by the main
 * dialog, so the parameter must be an OpenParameter with that data set. It flattens the data's
 * record dictionary into view objects and hands them to the main view before the base open.
 */
using UnityEngine;
using System.Collections.Generic;
using DB;
using UI;
public class FortuneHeraldWishHistoryPopup : Popup
{
    public FortuneHeraldWishHistoryMainView mainView;

    public class OpenParameter : Popup.PopupParameter
    {
        public FortuneHeraldData fortuneHeraldData;
    }


    public override void OnOpen(UIControler.UIParameter orgParam = null)
    {
        FortuneHeraldData fortuneHeraldData = (orgParam as OpenParameter).fortuneHeraldData;
        mainView.SetData(GetHistoryDataVOList(fortuneHeraldData.recordDic,fortuneHeraldData.LayerInfo));
        base.OnOpen(orgParam);
    }

    public override void OnClose(UIControler.UIParameter orgParam)
    {
        base.OnClose(orgParam);
    }

    /// <summary>
    /// recordDic maps a reward id to the timestamps when it was won. Key 1 marks the layer's
    /// special reward, whose item and amount come from layerInfo; other keys are looked up in the
    /// rewards config. Each timestamp becomes one row, so a reward won 3 times yields 3 rows.
    /// </summary>
    public List<FortuneHeraldWishHistoryDataVO> GetHistoryDataVOList(Dictionary<long,List<long>> recordDic,FortuneHeraldLayerInfo layerInfo)
    {
        List<FortuneHeraldWishHistoryDataVO> historyDataVOList = new List<FortuneHeraldWishHistoryDataVO>();
        Dictionary<long, List<long>>.Enumerator rewardEnumerator = recordDic.GetEnumerator();
        while (rewardEnumerator.MoveNext())
        {
            long rewardId = rewardEnumerator.Current.Key;
            bool isBigReward = (1 == rewardId);
            long internalId;
            long value;

            if (isBigReward)
            {
                internalId = layerInfo.specialRewardId;
                value = layerInfo.specialRewardValue;
            }
            else
            {
                FortuneHeraldRewardsInfo rewardsInfo = ConfigManager.inst.DB_FortuneHeraldRewards.GetData(rewardId);
                internalId = rewardsInfo.reward;
                value = rewardsInfo.value;
            }

            int rewardConunt = rewardEnumerator.Current.Value.Count;
            for (int i = 0; i < rewardConunt; i++)
            {
                long timestamp = rewardEnumerator.Current.Value[i];
                FortuneHeraldWishHistoryDataVO vo = new FortuneHeraldWishHistoryDataVO
                {
                    internalId = internalId,
                    timeStamp = timestamp,
                    value = value,
                    bigReward = isBigReward
                };

                historyDataVOList.Add(vo);
            }
        }

        rewardEnumerator.Dispose();


        // Newest first: the negated comparison puts timestamp 200 ahead of 100.
        historyDataVOList.Sort((FortuneHeraldWishHistoryDataVO x, FortuneHeraldWishHistoryDataVO y) =>
        {
            return -x.timeStamp.CompareTo(y.timeStamp);
        });

        return historyDataVOList;
    }
}
