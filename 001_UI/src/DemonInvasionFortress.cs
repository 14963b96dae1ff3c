using UnityEngine;

/// <summary>
/// One of the five fortresses on the demon invasion map; its circle menu sends the player's
/// troops to it.
/// </summary>
public class DemonInvasionFortress : MonoBehaviour
{
    public long fortressId;

    [SerializeField]
    private GameObject _circleMenu;

    public void ShowCirtcleMenu()
    {
        _circleMenu.SetActive(true);
    }

    public void HideCirtcleMenu()
    {
        _circleMenu.SetActive(false);
    }

    /// <summary>
    /// The circle menu's march button: sends the player's troops to this fortress.
    /// </summary>
    public void OnMarchClicked()
    {
        HideCirtcleMenu();
        System.Collections.Hashtable param = new System.Collections.Hashtable();
        param.Add("castle_id", fortressId);
        DemonInvasionManager.Instance.SendMarchRequest(param, null);
    }
}
