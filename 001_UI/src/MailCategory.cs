/// <summary>
/// The mail box a mail sits in; the value is the category number the server's mail actions take.
/// </summary>
public enum MailCategory
{
    Message,
    Report,
    System,
    Favorite,
    Mod,
    AVA,
    AVA_MATCH,
}
