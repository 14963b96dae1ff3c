/// <summary>
/// The timed events of the activity center; each event's data and its center entry name theirs.
/// </summary>
public enum ActivityType
{
    None,
    GoldBox,
    Alliance1v1,
    AlliancePVE,
    ChickenValley,
    DemonBoss,
    DemonSnipe,
    FortuneHerald,
    HeroExpedition,
    KingdomQuest,
    KingdomRevolution,
    KingsRoad,
    MagicLadder,
    StrengthProve,
    TimeLimitGoal,
}
