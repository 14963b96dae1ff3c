/*
 * HUD button showing a red-dot count of personal treasure chests the player can send. The count
 * refreshes when chest data changes or the player joins or leaves an alliance. Clicking opens the
 * alliance chest dialog on its personal page.
 */
using DB;
using UnityEngine;

public class PersonalChestHud : MonoBehaviour, SimpleContainer.IElement
{
    [SerializeField] RedDotTipItem _redDotTipItem;

    private void UpdateTip()
    {
        bool hasAlliance = PlayerData.inst.allianceId != 0;
        // Outside an alliance the count is forced to 0 without querying the chest table.
        int totalCount = hasAlliance ?DBManager.inst.DB_UserTreasureChest.GetAllCanSendUserChest(PlayerData.inst.uid) : 0;
        _redDotTipItem.SetTipCount(totalCount);
    }

    #region SimpleContainer.IElement

    public GameObject Go
    {
        get
        {
            return this.gameObject;
        }
    }

    public void Init()
    {
        DBManager.inst.DB_UserTreasureChest.onDataChanged += OnUserTreasureChestDataChanged;
        AllianceManager.Instance.onJoin += OnJoinOrLeaveAlliance;
        AllianceManager.Instance.onLeave += OnJoinOrLeaveAlliance;

        // Refreshes once immediately, since the subscribed events fire only on later changes.
        UpdateTip();
    }

    public void Dispose()
    {
        DBManager.inst.DB_UserTreasureChest.onDataChanged -= OnUserTreasureChestDataChanged;
        AllianceManager.Instance.onJoin -= OnJoinOrLeaveAlliance;
        AllianceManager.Instance.onLeave -= OnJoinOrLeaveAlliance;
    }

    public bool Visible
    {
        get
        {
            // Reports this object's own active state to SimpleContainer for layout.
            return this.gameObject.activeInHierarchy;
        }
    }

    private void OnJoinOrLeaveAlliance()
    {
        UpdateTip();
    }

    private void OnUserTreasureChestDataChanged(DB.UserTreasureChestData data)
    {
        UpdateTip(); 
    }
    #endregion

    public void OnButtonPersonalChestClicked()
    {
        //  OperationTrace
        OperationTrace.TraceClick(ClickArea.PersonalChest);

		// 打开对话框
        UI.UIManager.inst.OpenDlg("AllianceChest/AllianceChestDialog", new AllianceChestDialog.Parameter()
        {
            page = AllianceChestDialog.Page.PersonalChest
        });        
    }
}
