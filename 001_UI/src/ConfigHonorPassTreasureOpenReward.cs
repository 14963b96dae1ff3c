/*
 * Holds the rewards for opening honor pass treasures, one row per Num. The config sorts rows by
 * Num. GetRewardNumRatio treats the last row's Num as the maximum, so it expects the list to end
 * with the largest Num. RewardId and RewardAmount both read only the first entry of the Rewards
 * collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;


    /// <summary>
    /// 荣耀通行证宝箱打开奖励。
    /// key=index,index可以等于解锁的经验内容，value=itemID。
    /// </summary>
    public class HonorPassTreasureOpenRewardInfo : BaseInfo
    {
        [Config(Name = "num")]
        public long Num;

        [Config(Name = "Rewards", CustomParse = true, CustomType = typeof(Reward))]
        public Reward Rewards;

        public long RewardId
        {
            get
            {
                long _key = 0;
                // The first reward key is converted through DatabaseTools.UpdateData. When that
                // call returns false, the property returns 0.
                if (DB.DatabaseTools.UpdateData(Rewards.rewards.First().Key, ref _key))
                    return _key;
                return 0;
            }
        }

        public long RewardAmount
        {
            get { return Rewards.rewards.First().Value; }
        }
    }

    [Serializable]
    public class ConfigHonorPassTreasureOpenReward : ConfigBase<HonorPassTreasureOpenRewardInfo>
    {
        public override int SortInfoList(HonorPassTreasureOpenRewardInfo x, HonorPassTreasureOpenRewardInfo y)
        {
            // Ascending Num, which is the order GetRewardNumRatio's use of Last() depends on.
            return x.Num.CompareTo(y.Num);
        }

        /// <summary>
        /// 获取所有的开宝箱奖励的num（开宝箱数量）
        /// </summary>
        public List<long> GetRewardNums()
        {
            return InfoList.Select(e => e.Num).ToList();
        }

        public float GetRewardNumRatio(HonorPassTreasureOpenRewardInfo info)
        {
            long max = InfoList.Last().Num;
            // The cast to float happens before dividing, which avoids integer division. For
            // example, Num 50 with a last Num of 200 gives 0.25.
            return (float) info.Num/max;
        }
    }
