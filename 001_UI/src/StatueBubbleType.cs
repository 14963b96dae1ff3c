/// <summary>
/// The first-time prompt the stronghold's statue bubble shows (each is shown once).
/// </summary>
public enum StatueBubbleType
{
    None,
    FirstStatueHandbookCanActivate,
    FirstStatueHandbookCanCraft,
    FirstStatueSlotCanInlaim,
}
