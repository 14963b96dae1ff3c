/*
 * HUD button for the alliance chest library, with a red-dot count of unopened chests.
 * Treasury-count changes, joining an alliance and leaving one all lead to UpdateTip, so the badge
 * follows both the count and membership. Each Init must be paired with a Dispose to unsubscribe
 * the three handlers.
 */
using UI;
using UnityEngine;

public class AllianceChestHud : MonoBehaviour, SimpleContainer.IElement
{
    [SerializeField] private RedDotTipItem _redDotTipItem;

    public GameObject Go
    {
        get
        {
            return gameObject;
        }
    }

    public void Init()
    {
        AllianceTreasuryCountManager.Instance.OnTreasuryCountChanged += OnTreasuryVaultCountChanged;
        AllianceManager.Instance.onJoin += OnJoinOrLeaveAlliance;
        AllianceManager.Instance.onLeave += OnJoinOrLeaveAlliance;
        // Sets the badge right away, before any event arrives.
        UpdateTip();
    }

    public void Dispose()
    {
        AllianceTreasuryCountManager.Instance.OnTreasuryCountChanged -= OnTreasuryVaultCountChanged;
        AllianceManager.Instance.onJoin -= OnJoinOrLeaveAlliance;
        AllianceManager.Instance.onLeave -= OnJoinOrLeaveAlliance;
    }

    public bool Visible
    {
        get
        {
            return gameObject.activeInHierarchy;
        }
    }

    private void OnTreasuryVaultCountChanged(int chestLibraryCount)
    {
        UpdateTip();
    }

    private void OnJoinOrLeaveAlliance()
    {
        UpdateTip();
    }

    private void UpdateTip()
    {
        // An allianceId of 0 means the player has no alliance, so the badge reads 0 even if the
        // manager still holds a chest count.
        bool isInAlliance = PlayerData.inst.allianceId != 0;
        int pendingNumber = isInAlliance ? AllianceTreasuryCountManager.Instance.UnOpenedChestCount : 0;
        _redDotTipItem.SetTipCount(pendingNumber);
    }
    
    public void OnButtonChestLibraryClicked()
    {
        OperationTrace.TraceClick(ClickArea.ChestLibrary);

        AllianceChestDialog.Parameter param = new AllianceChestDialog.Parameter();
        param.page = AllianceChestDialog.Page.ChestLibrary;
        // Opens the chest dialog directly on its ChestLibrary page.
        UIManager.inst.OpenDlg("AllianceChest/AllianceChestDialog", param, true, true, true);
    }
}
