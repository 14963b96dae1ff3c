using UI;

/// <summary>
/// Hides and shows the buttons of the public HUD (its anchors) when the player folds the HUD away
/// on the map.
/// </summary>
public class UIHideHelperManager
{
    private static UIHideHelperManager _instance;

    public static UIHideHelperManager Instance
    {
        get
        {
            if (_instance == null)
                _instance = new UIHideHelperManager();
            return _instance;
        }
    }

    public void ShowHudUI()
    {
        SetHudUIActive(true);
    }

    public void HideHudUI()
    {
        SetHudUIActive(false);
    }

    void SetHudUIActive(bool active)
    {
        PublicHUD hud = UIManager.inst.publicHUD;
        if (hud == null)
            return;
        hud.leftAnchor.gameObject.SetActive(active);
        hud.rightAnchor.gameObject.SetActive(active);
        hud.middleAnchor.gameObject.SetActive(active);
    }
}
