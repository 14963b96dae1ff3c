/*
 * Parses the server's drop payload for opening a season-ticket box into groups of item id and
 * amount pairs, kept in MAllDropGroupInfo. Decode replaces that list on each non-null call, so
 * read the property only after Decode has run.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class SeasonTicketComposeAndUseInfo
{
    public struct DropItem
    {
        public long internalId_;     // 掉落物品的 internalId
        public long amount_;         // 物品个数
    }

    public List<List<DropItem>> MAllDropGroupInfo { get; private set; } // 使用座唉钥匙开出的掉落物列表，外层的list是掉落组，内层是每组掉落内容
    
    #region 函数
    public SeasonTicketComposeAndUseInfo()
    {
    }

    /// <summary>
    /// Each element is a group string such as "1001:5,1002:3", which yields one group with item
    /// 1001 ×5 and item 1002 ×3. Returns true only if at least one item was parsed in any group; a
    /// null list returns false and leaves the earlier groups in place.
    /// </summary>
    public bool Decode(ArrayList allDropGroupRawData)
    {
        if (null == allDropGroupRawData)
            return false;

        bool bResult = false;

        MAllDropGroupInfo = new List<List<DropItem>>();
        foreach (object dropGroup in allDropGroupRawData)
        {
            // A non-string element becomes null here and is logged and skipped like an empty one,
            // so it adds no group.
            string dropGroupRawData = dropGroup as string;
            if( string.IsNullOrEmpty(dropGroupRawData))
            {
                D.Error( "季票，箱子啥也没开出来，payload 数据空");
                continue;
            }

            List<DropItem> allDropItemInfo = new List<DropItem>();
            string[] allDropItem = dropGroupRawData.Split(',');
            foreach (string item in allDropItem)
            {
                string[] params_ = item.Split(':');
                // A malformed entry is dropped on its own; the rest of its group still counts, and
                // a group of only bad entries is added as an empty list.
                if( 2 != params_.Length)
                {
                    D.Error( "季票，箱子开出物品数据错误，不是id对应数量");
                    continue;
                }

                // A non-numeric id or amount makes long.Parse throw, which ends the whole decode.
                long itemInternalId = long.Parse(params_[0]);
                long amount = long.Parse(params_[1]);

                bResult = true;
                allDropItemInfo.Add(new DropItem() 
                {
                    internalId_ = itemInternalId,
                    amount_ = amount,
                });
            }

            MAllDropGroupInfo.Add(allDropItemInfo);
        }

        return bResult;
    }
    #endregion
}
