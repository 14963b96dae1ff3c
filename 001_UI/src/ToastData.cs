/// <summary>
/// A toast's localization keys: its title and its text.
/// </summary>
public class ToastData
{
    public string title;
    public string content;
}
