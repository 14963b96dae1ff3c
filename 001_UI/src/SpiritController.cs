using UnityEngine;

/// <summary>
/// The lord's spirit on the HUD: Add shows a change of it (e.g. "-10") floating over the portrait.
/// </summary>
public class SpiritController : MonoBehaviour
{
    public UILabel changeLabel;

    public void Add(string change)
    {
        if (changeLabel == null)
            return;
        changeLabel.text = change;
        changeLabel.gameObject.SetActive(true);
    }
}
