/*
 * Displays one empty fortress slot. Lock and UnLock each activate exactly one of the two content
 * objects, and Join asks the PVP controller to reinforce the current tile.
 */
using UnityEngine;

public class AllianceFortressEmptySlotItem : MonoBehaviour
{
    public GameObject lockContent;
    public GameObject unlockContent;
    public UIButton joinBt;
    public System.Action onClickDelegate;

    private int req_lev;

    public void SetData(string rally_id)
    {
    }

    public void Join()
    {
        PVPSystem.Instance.Controller.ReinforceCurTile(false);
    }

    public void Lock()
    {
        NGUITools.SetActive(lockContent, true);
        NGUITools.SetActive(unlockContent, false);
    }

    public void UnLock()
    {
        NGUITools.SetActive(lockContent, false);
        NGUITools.SetActive(unlockContent, true);
    }

    public void Refresh()
    {
    }

    public void OnLockClickHandler()
    {
    }
}
