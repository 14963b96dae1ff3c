/// <summary>
/// The names under which the player's clicks are traced (OperationTrace.TraceClick).
/// </summary>
public static class ClickArea
{
    /// <summary>
    /// Each value equals its constant's name, so what TraceClick records is the identifier itself;
    /// the new areas here follow the same pattern.
    /// </summary>
    public const string ActivityCenter = "ActivityCenter";
    public const string Ann2SignUpRewardPicked = "Ann2SignUpRewardPicked";
    public const string CardActivity = "CardActivity";
    public const string ChestLibrary = "ChestLibrary";
    /// <summary>
    /// The spelling DaliyTask is part of the recorded value: renaming the string changes what is
    /// traced for this area, while renaming only the constant does not.
    /// </summary>
    public const string DaliyTask = "DaliyTask";
    public const string DemonBoss = "DemonBoss";
    public const string DemonSnipe = "DemonSnipe";
    public const string FortuneHerald = "FortuneHerald";
    public const string KingdomHospitalHealByPurchase = "KingdomHospitalHealByPurchase";
    public const string KingsRoad = "KingsRoad";
    public const string PersonalChest = "PersonalChest";
    public const string PrestigeCallback = "PrestigeCallback";
    public const string PrestigeReturn = "PrestigeReturn";
    public const string SeasonTicket = "SeasonTicket";
    public const string StrengthProve = "StrengthProve";
    public const string TutorialHelper = "TutorialHelper";
}
