using System.Collections.Generic;

/// <summary>
/// Mail types shown together under one filter: a filter type stands for its group (the battle
/// reports), and the report boxes can be filtered by it.
/// </summary>
public static class MailMergeUtils
{
    private static readonly List<MailType> BATTLE_REPORTS = new List<MailType>
    {
        MailType.MAIL_TYPE_PVP_BATTLE_REPORT,
        MailType.MAIL_TYPE_RALLY_BATTLE_REPORT,
        MailType.MAIL_TYPE_SUPER_RALLY_BATTLE_REPORT,
        MailType.MAIL_TYPE_PVP_BE_SUPER_RALLIED,
        MailType.MAIL_TYPE_ANNI_BATTLE_REPORT,
    };

    /// <summary>The types a filter type shows; null for no filter.</summary>
    public static List<MailType> GetCombineMailTypeList(MailType type)
    {
        if (type == MailType.NONE)
            return null;
        return BATTLE_REPORTS.Contains(type) ? BATTLE_REPORTS : new List<MailType> { type };
    }

    /// <summary>The type that stands for the group of type.</summary>
    public static MailType GetMailCombineType(MailType type)
    {
        return BATTLE_REPORTS.Contains(type) ? BATTLE_REPORTS[0] : type;
    }

    public static bool IsFilterMailCategory(int category)
    {
        return category == (int)MailCategory.Report || category == (int)MailCategory.AVA || category == (int)MailCategory.AVA_MATCH;
    }

    /// <summary>The mails of the filter's types (all with no filter); the favourites only in the favourite box.</summary>
    public static List<AbstractMailEntry> FilterMailList(List<AbstractMailEntry> list, MailType type, bool isFavorite)
    {
        var types = GetCombineMailTypeList(type);
        return list.FindAll(x => (types == null || types.Contains(x.type)) && (!isFavorite || x.isFavorite));
    }

    /// <summary>The unread mails of the combine type's group, in every box.</summary>
    public static long GetCombineMailCount(MailType combineType)
    {
        var types = GetCombineMailTypeList(combineType);
        long count = 0;
        foreach (var list in PlayerData.inst.mail.AllLists)
        {
            foreach (var mail in list.GetMail())
            {
                if (!mail.isRead && types != null && types.Contains(mail.type))
                    count++;
            }
        }
        return count;
    }
}
