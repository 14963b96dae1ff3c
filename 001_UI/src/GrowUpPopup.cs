using UI;
using UnityEngine;

/// <summary>
/// The growth event's window ("GrowupPopup"); its effects are switched off while a description
/// popup covers it.
/// </summary>
public class GrowUpPopup : Popup
{
    public GameObject effectRoot;

    public void SetEffectActive(bool active)
    {
        NGUITools.SetActive(effectRoot, active);
    }
}
