/// <summary>
/// A link command as LinkerHub.Distribute takes it (JSON): the LPBase class to run and its
/// content, itself a JSON text of that class's fields.
/// </summary>
public class LinkerPara
{
    public string classname;
    public string content;
}
