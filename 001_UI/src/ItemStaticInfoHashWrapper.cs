/*
 * Holds a chest's static info together with its key and optional composed-chest parts, and
 * compares by the chest's internalId so it can serve as a key in hashed collections.
 */
using System;
using UnityEngine;

// 用于存储 宝箱和宝箱钥匙静态数据
public class ItemStaticInfoHashWrapper
{
    public ItemStaticInfo m_chestInfo;
    /// <summary>
    /// Read live from ItemBag on each access, not cached.
    /// </summary>
    public long m_chestCount
    {
        get
        {
            return ItemBag.Instance.GetItemCount(m_chestInfo.internalId);
        }
    }

    public ItemStaticInfo m_keyInfo;
    public long m_keyCount;

    #region 以下仅对复合宝箱有效
    public ItemStaticInfo MComposedChestInfo1;
    public long m_composedChestInternalId1;
    public long m_composeId1;
    public ItemStaticInfo MComposedChestInfo2;
    public long m_composedChestInternalId2;
    public long m_composeId2;
    #endregion

    /// <summary>
    /// Equality looks only at the chest internalId, so two wrappers for the same chest are equal
    /// even if their key or composed data differ.
    /// </summary>
    public override bool Equals(System.Object obj)
    {
        if (obj == null)
        {
            return false;
        }

        ItemStaticInfoHashWrapper p = obj as ItemStaticInfoHashWrapper;
        if (p == null)
        {
            return false;
        }

        return this.m_chestInfo.internalId == p.m_chestInfo.internalId;
    }

    public override int GetHashCode()
    {
        return this.m_chestInfo.internalId.GetHashCode();
    }

    public bool IsFree()
    {
        return !string.IsNullOrEmpty(m_chestInfo.Param2) && !m_chestInfo.Param2.IsNullOrWhiteSpace();
    }

    public bool IsLimitedTime()
    {
        return ItemBag.ItemTemporaryType.honor_pass == m_chestInfo.TemporaryType;
    }

    /// <summary>
    /// Example: an honor_pass item expiring at 1000, read at server time 400, gives 600; the result
    /// turns negative once expired, and non-honor_pass items or a zero expiry give 0.
    /// </summary>
    public long GetLeftTime()
    {
        if (m_chestInfo.TemporaryType != ItemBag.ItemTemporaryType.honor_pass)
        { return 0; }

        long expireTime = ItemBag.GetItemExpiredTime(m_chestInfo.internalId);
        if (expireTime == 0)
        { return 0; }

        return expireTime - NetServerTime.inst.ServerTimestamp;
    }
}
