using UI;

/// <summary>
/// Shows short notices on the game's toast: a basic toast is its title and content, one after the
/// other, added even while another toast shows.
/// </summary>
public class ToastManager
{
    private static ToastManager _instance;

    public static ToastManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new ToastManager();
            }
            return _instance;
        }
    }

    public void AddBasicToast(string icon, string title, string content)
    {
        if (UIManager.inst.toast == null)
        {
            return;
        }
        string text = string.IsNullOrEmpty(title) ? content : title + "\n" + content;
        UIManager.inst.toast.Show(text, null, 4f, false);
    }
}
