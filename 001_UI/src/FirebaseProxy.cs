using UnityEngine;

/// <summary>
/// The game's link to the Firebase ad service, used only when the settings enable it.
/// </summary>
public class FirebaseProxy
{
    private static FirebaseProxy _instance;

    public static FirebaseProxy Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new FirebaseProxy();
            }
            return _instance;
        }
    }

    public void Login()
    {
        Debug.Log("firebase: login " + PlayerData.inst.uid);
    }
}
