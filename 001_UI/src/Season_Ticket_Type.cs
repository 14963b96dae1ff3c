/// <summary>
/// What an exp claim of the season pass takes: the exp banked from top-ups, or a challenge's exp.
/// </summary>
public enum Season_Ticket_Type
{
    Charge = 0,
    Quest = 1,
}
