/*
 * Opens the alliance 1v1 shop dialog with no focus item when the HUD is clicked.
 */
using UI;
using UnityEngine;

public class Alliance1v1ShopHUD : UI.Hud
{
    public void OnHUDClick()
    {
        UIManager.inst.OpenDlg("Alliance1v1/Alliance1v1ShopDialog", null, true, true, true);
    }
}
