/// <summary>
/// The dragon knight's dungeon run: SetData takes the run (chapter, stage, level) the player enters.
/// </summary>
public class DragonKnightSystem
{
    private static DragonKnightSystem _instance;

    public static DragonKnightSystem Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new DragonKnightSystem();
            }
            return _instance;
        }
    }

    public DB.DragonKnightDungeonData DungeonData { get; private set; }

    public void SetData(DB.DragonKnightDungeonData data)
    {
        DungeonData = data;
    }
}
