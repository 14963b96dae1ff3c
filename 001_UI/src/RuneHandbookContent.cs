/// <summary>
/// The rune catalogue: the gem catalogue of the dragon knight's slot type.
/// </summary>
public class RuneHandbookContent : GemHandbookContent
{
}
