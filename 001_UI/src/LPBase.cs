/// <summary>
/// A link command's content (LinkerPara.content): where to take the player. LinkerHub builds it
/// from the command's class name and content and runs it with Execute.
/// </summary>
public class LPBase
{
    public virtual void Execute(LinkerHub hub)
    {
    }
}
