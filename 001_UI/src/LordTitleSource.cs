/// <summary>
/// Where a lord title's avatar frame is shown (LordTitlePayload.ApplyUserAvator's source);
/// 0 is anywhere else, 1 a rank list.
/// </summary>
public enum LordTitleSource
{
    Default = 0,
    RankList = 1,
    PrivateChat = 2,
    GroupChat = 3,
}
