/*
 * HUD that shows the current tile X and Y and has a button that shows or hides the public HUD
 * elements. UpdateKingdomCoordinate receives the new and previous locations. When the kingdom
 * changes between two nonzero kingdoms and no switch popup is showing, it turns camera dragging
 * off and opens SwitchKingdomPopup. The popup's answer either carries the view into the new
 * kingdom or puts it back in the old one, and both answers turn dragging back on.
 */
using UnityEngine;
using UI;

public class MapCoordinateHud : Hud
{
    public class Parameter : HUDPrarameter
    {
        
    }
    
    public UILabel CurrentX;
    public UILabel CurrentY;

    public UIButton HideButton;

    public GameObject CoordinatesUI;

    public GameObject KingdomSpin;
    
    Parameter param;

    public override void OnShow(UIControler.UIParameter parameter)
    {
        base.OnShow(parameter);
        param = parameter as Parameter;
        UpdateData();
    }

    public override void OnHide(UIControler.UIParameter parameter)
    {
        base.OnHide(parameter);

    }

    public void UpdateData()
    {
       
    }



    public void Start()
    {
        // The button is wired once and starts in the "open" state, which matches a visible HUD.
        EventDelegate.Add(HideButton.onClick, OnHideClicked);
        HideButton.GetComponent<StateButton>().ChangeState("open");
    }

    void OnHideClicked()
    {
        // The shared visibility flag picks the direction, and KingdomShow is set to match the
        // result.
        if (UIManager.inst.publicHUD.HUDUIVisiable)
        {
            HideHUD();
            UIManager.inst.publicHUD.KingdomShow = false;
        }
        else
        {
            ShowHUD();
            UIManager.inst.publicHUD.KingdomShow = true;
        }
    }

    public void ShowHUD()
    {
        UIManager.inst.publicHUD.HUDUIVisiable = true;
        UIHideHelperManager.Instance.ShowHudUI();
        HideButton.GetComponent<StateButton>().ChangeState("open");
    }

    public void HideHUD()
    {
        UIManager.inst.publicHUD.HUDUIVisiable = false;
        UIHideHelperManager.Instance.HideHudUI();
        HideButton.GetComponent<StateButton>().ChangeState("close");
    }

    public void UpdateKingdomCoordinate(Coordinate currentLocation, Coordinate lastLocation)
    {
        CurrentX.text = currentLocation.X.ToString();
        CurrentY.text = currentLocation.Y.ToString();

        // A kingdom id of zero on either side is treated as no kingdom, so no prompt is shown.
        if (!SwitchKingdomPopup.IsOneShowing && currentLocation.K != 0 && lastLocation.K != 0 && currentLocation.K != lastLocation.K)
        {
            UIManager.inst.tileCamera.EnableDragging = false;
            
            ActiveKingdom lastKingdom = PVPMapData.MapData.FindKingdomByID(lastLocation.K);
            ActiveKingdom curKindom = PVPMapData.MapData.FindKingdomByID(currentLocation.K);
            if (lastKingdom != null && curKindom != null)
            {
                Vector3 curWorldPos = PVPMapData.MapData.ConvertTileKXYToWorldPosition(currentLocation);
                // The unit direction from the old kingdom's grid position to the new one. Going
                // from (2,3) to (3,3) gives (1,0,0).
                Vector3 direction = new Vector3(curKindom.KingdomX - lastKingdom.KingdomX,
                    curKindom.KingdomY - lastKingdom.KingdomY, 0);
                direction.Normalize();

                SwitchKingdomPopup.Parameter showParam = new SwitchKingdomPopup.Parameter();
                showParam.kingdomID = currentLocation.K;
                showParam.onOkay = () =>
                {
                    // Accepting moves the camera 3 units past the new location, further into the
                    // new kingdom.
                    UIManager.inst.tileCamera.SetTargetLookPosition(curWorldPos + direction * 3f, true);
                    UIManager.inst.tileCamera.EnableDragging = true;
                };
                showParam.onNo = () =>
                {
                    // Declining restores the previous location, then looks 3 units back inside the
                    // old kingdom so the view leaves the border.
                    PVPSystem.Instance.Map.CurrentKXY = lastLocation;

                    UIManager.inst.tileCamera.SetTargetLookLocation(lastLocation, false);
                    Vector3 lastWorldPos = PVPMapData.MapData.ConvertTileKXYToWorldPosition(lastLocation);
                    UIManager.inst.tileCamera.SetTargetLookPosition(lastWorldPos - direction * 3f, true);
                    UIManager.inst.tileCamera.EnableDragging = true;
                };

                // No prompt is opened while an alliance war teleport is in progress.
                if (!AllianceWarPayload.Instance.IsInAllianceWarTeleport)
                {
                    UIManager.inst.OpenPopup("SwitchKingdomPopup", showParam);
                }
            }
            else
            {
                // Without data for both kingdoms there is nothing to prompt about, so dragging is
                // simply turned back on.
                UIManager.inst.tileCamera.EnableDragging = true;
            }
        }
    }
}
