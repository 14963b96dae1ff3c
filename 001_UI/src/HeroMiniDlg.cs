using UnityEngine;

/// <summary>The lord's portrait entrance at the top of the public HUD.</summary>
public class HeroMiniDlg : MonoBehaviour
{
    /// <summary>Shows the lord's spirit changing (e.g. "-10" when a march spends it).</summary>
    public SpiritController spiritController;
}
