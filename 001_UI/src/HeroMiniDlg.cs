using UnityEngine;

/// <summary>The lord's portrait entrance at the top of the public HUD.</summary>
public class HeroMiniDlg : MonoBehaviour
{
}
