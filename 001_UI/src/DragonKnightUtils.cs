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
}
