using UnityEngine;

namespace UI
{
    /// <summary>
    /// An overlay on the map or the city, shown and hidden by name through UIManager.ShowHud and
    /// UIManager.HideHud.
    /// </summary>
    public class Hud : UIControler
    {
        public class HUDPrarameter : UIParameter { }

        [System.NonSerialized]
        public string hudName;
    }
}
