/*
 * Queries the honor pass treasure rows held in m_infoList, always filtering by the dropGroup
 * string passed in. Each method returns either whole rows, an array of item ids, or a new list of
 * HornorPassTreasureDropInfo built from the matching rows. The high and middle variants keep only
 * rows whose big_show_priority or showPriority is nonzero. The array forms of those variants are
 * sorted ascending by that priority. No method changes the list, and a group with no rows yields
 * an empty result.
 */
using System;
using System.Collections.Generic;
using System.Linq;


    [Serializable]
    public class ConfigHonorPassTreasure : ConfigBase<HonorPassTreasureInfo>
    {
        
        /// <summary>
        /// 通过GroupId 获取对应属于改宝箱的物品(基础信息)
        /// </summary>
        public List<HonorPassTreasureInfo> GetSeasonTreasureInfosByGroupId(string groupId)
        {
            // FindAll builds a new list, so callers can modify the result without touching
            // m_infoList.
            return this.m_infoList.FindAll(x => x.dropGroup == groupId);
        }

        /// <summary>
        /// 通过GroupId 获取对应属于改宝箱的物品InternalId(所有)
        /// </summary>
        public long[] GetSeasonTreasureDropItemsByGroupId(string groupId)
        {
            return this.m_infoList.Where(val => val.dropGroup == groupId).Select(val => val.itemInteralID).ToArray();
        }


        /// <summary>
        /// 通过GroupId 获取对应属于改宝箱的物品InternalId(高概率)
        /// </summary>
        public long[] GetSeasonTreasureHighQualityDropItemsByGroupId(string groupId)
        {
            // A priority of 0 means the row is excluded. For example, rows with big_show_priority
            // 3, 1 and 0 yield only two ids, the one with priority 1 first and then the one with
            // priority 3.
            return
                this.m_infoList.Where(val => val.dropGroup == groupId && val.big_show_priority != 0)
                    .OrderBy(val => val.big_show_priority)
                    .Select(val => val.itemInteralID)
                    .ToArray();
        }


        /// <summary>
        /// 通过GroupId 获取对应属于改宝箱的物品InternalId(有概率)
        /// </summary>
        public long[] GetSeasonTreasureMiddleQualityDropItemsByGroupId(string groupId)
        {
            return
                this.m_infoList.Where(val => val.dropGroup == groupId && val.showPriority != 0)
                    .OrderBy(val => val.showPriority)
                    .Select(val => val.itemInteralID)
                    .ToArray();
        }
        
        /// <summary>
        /// 通过GroupId 获取对应属于改宝箱的物品InternalId(高概率)
        /// </summary>
        public List<HornorPassTreasureDropInfo> GetHighQualityDropInfosByGroupId(string groupId)
        {
            // Same filter as the high-quality array, but the result is not sorted. m_count is
            // taken from maxValue and m_orderPriority from big_show_priority, so a caller can sort
            // afterwards.
            return this.m_infoList.Where(val => val.dropGroup == groupId && val.big_show_priority != 0)
                   .Select(val => new HornorPassTreasureDropInfo() { m_internalId = val.itemInteralID, m_count = val.maxValue, m_orderPriority = val.big_show_priority })
                   .ToList();
        }
        
        
        /// <summary>
        ///  右侧提示
        /// </summary>
        public List<HonorPassTreasureInfo> GetTipShowItem(string groupId)
        {
            // Only rows with a positive chance_magnitude are kept. The Where query is evaluated
            // when ToList runs.
            var temLists = this.m_infoList.Where(val => val.dropGroup == groupId && val.chance_magnitude > 0);
            return temLists.ToList();
        }

        /// <summary>
        /// 通过GroupId 获取对应属于改宝箱的物品InternalId(有概率)
        /// </summary>
        public List<HornorPassTreasureDropInfo> GetMiddleQualityDropInfosByGroupId(string groupId)
        {
            // The filter uses showPriority and the result is not sorted. m_count is not set, so it
            // keeps its default value.
            return this.m_infoList.Where(val => val.dropGroup == groupId && val.showPriority != 0)
                   .Select(val => new HornorPassTreasureDropInfo() { m_internalId = val.itemInteralID, m_orderPriority = val.big_show_priority})
                   .ToList();
        }
        
        /// <summary>
        /// 通过GroupId 获取对应属于改宝箱的全部物品InternalId
        /// </summary>
        public List<HornorPassTreasureDropInfo> GetAllDropInfosByGroupId(string groupId)
        {
            // Every row of the group is included, with m_orderPriority fixed at 0, so ordering
            // carries no meaning here.
            return this.m_infoList.Where(val => val.dropGroup == groupId)
                   .Select(val => new HornorPassTreasureDropInfo() { m_internalId = val.itemInteralID, m_orderPriority =  0})
                   .ToList();
        }


        /// <summary>
        /// 通过itemInteralId_获取对应道具的特效
        /// </summary>
        public string GetDropItemEffetName(long itemInteralId_)
        {
            // Find returns the first row in list order with this item id, so if the same id
            // appears in several groups, the earliest row decides the effect.
            return this.m_infoList.Find(e => e.itemInteralID == itemInteralId_).effect;
        }
    }
