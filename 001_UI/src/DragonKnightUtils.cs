using UI;

/// <summary>The dragon knight's helpers: goes into its dungeon scene (the DragonKnight game mode) behind the cloud.</summary>
public static class DragonKnightUtils
{
    public static DungeonLeaveType LastLeaveType = DungeonLeaveType.None;

    public static void ShowDungeonScene(DungeonLeaveType leaveType, bool fromDungeon)
    {
        LastLeaveType = leaveType;
        if (GameEngine.Instance == null || GameEngine.Instance.CurrentGameMode == GameEngine.GameMode.DragonKnight)
            return;
        UIManager.inst.Cloud.CoverCloud(() =>
        {
            GameEngine.Instance.CurrentGameMode = GameEngine.GameMode.DragonKnight;
        });
    }

    /// <summary>The extra dungeon runs a day the player's VIP benefits give (property "prop_dungeon_challenge_times").</summary>
    public static int GetVIPExtraTimes()
    {
        return (int)DB.DBManager.inst.DB_Local_Benefit.Get("prop_dungeon_challenge_times").total;
    }
}
