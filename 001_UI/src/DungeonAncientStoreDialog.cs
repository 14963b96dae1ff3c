using UI;

/// <summary>
/// The dungeon's ancient (magic) store; it opens only when the login reply says the magic store is
/// open.
/// </summary>
public class DungeonAncientStoreDialog : Dialog
{
    public static bool MagicStoreEnabled;
}
