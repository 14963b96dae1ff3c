using UI;

/// <summary>
/// The system blocker that covers the whole screen while the game waits on the server, so that no
/// touch reaches what lies under it.
/// </summary>
public class FullScreenWait : UIControler
{
}
