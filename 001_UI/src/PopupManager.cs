using UI;

/// <summary>Opens a popup by its path and hands back its screen class.</summary>
public class PopupManager
{
    private static PopupManager _instance;

    public static PopupManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new PopupManager();
            }
            return _instance;
        }
    }

    public T Open<T>(string path, UIControler.UIParameter param = null) where T : Popup
    {
        return UIManager.inst.OpenPopup(path, param) as T;
    }
}
