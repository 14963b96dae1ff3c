/// <summary>
/// The type of a mail as the server sends it; NONE is "no filter" in the mail lists.
/// </summary>
public enum MailType
{
    NONE,
    MAIL_TYPE_PVP_BATTLE_REPORT,
    MAIL_TYPE_RALLY_BATTLE_REPORT,
    MAIL_TYPE_SUPER_RALLY_BATTLE_REPORT,
    MAIL_TYPE_PVP_BE_SUPER_RALLIED,
    MAIL_TYPE_ANNI_BATTLE_REPORT,
    MAIL_TYPE_WONDER_WAR_ASSIGN_RESOURCE,
}
