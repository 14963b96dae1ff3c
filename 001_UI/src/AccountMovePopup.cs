/*
 * Confirmation popup for moving to another account. It lists the migration rewards as pooled slots
 * and shows the target account's avatar and name fetched from the server. OnShow fills the reward
 * grid from config, then requests the target account info using the code held by
 * AccountMovePayload. The Move and Cancel buttons are left as they are until that reply arrives,
 * and are then enabled only if the reply names a user. Closing or cancelling calls
 * CancelAccountMove, and Move hands over to StartAccountMigrate.
 */
using System.Collections.Generic;
using System.Collections;
using I2.Loc;
using UnityEngine;

public class AccountMovePopup : UI.Popup
{
    [SerializeField]
    private UITexture _portrait = null;
    [SerializeField]
    private UILabel _labelPlayerName = null;
    [SerializeField]
    private UIButton _buttonCancel = null;
    [SerializeField]
    private UIButton _buttonMove = null;
    [SerializeField]
    private UIScrollView _scrollView = null;
    [SerializeField]
    private UIGrid _grid = null;
    [SerializeField]
    private GameObject _itemPrefab = null;

    /// <summary>
    /// Slots keyed by id, which ClearData releases back to _itemPool.
    /// </summary>
    Dictionary<long, AccountMoveSlot> _itemDict = new Dictionary<long, AccountMoveSlot>();
    GameObjectPool _itemPool = new GameObjectPool();
    public override void OnShow(UI.UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        UpdateUI();
        UpdateMainUI();
    }

    public override void OnHide(UI.UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);
        ClearData();
    }

    /// <summary>
    /// Close and cancel share this path: the popup closes first, then the migration is cancelled.
    /// </summary>
    public void OnCloseClick()
    {
        UI.UIManager.inst.ClosePopup(ID);
        AccountMovePayload.Instance.CancelAccountMove();
    }

    public void OnAccountMove()
    {
        AccountMovePayload.Instance.StartAccountMigrate();
    }

    public void OnCancelAccountMove()
    {
        OnCloseClick();
    }

    /// <summary>
    /// Deactivates each slot in _itemDict and returns it to the pool, then empties both. Runs on
    /// hide and before each rebuild in UpdateUI.
    /// </summary>
    void ClearData()
    {
        foreach (var item in _itemDict)
        {
            GameObject go = item.Value.gameObject;
            go.SetActive(false);
            _itemPool.Release(go);
        }
        _itemDict.Clear();
        _itemPool.Clear();
    }

    void Reposition()
    {
        // Sets repositionNow and also repositions immediately, then resets the scroll view so the
        // list starts from its initial position.
        _grid.repositionNow = true;
        _grid.Reposition();
        _scrollView.ResetPosition();
    }

    AccountMoveSlot GenerateSlot()
    {
        // The pool is initialized with the prefab and grid on every call. The prefab itself is
        // hidden so only the spawned copies appear in the grid.
        _itemPool.Initialize(_itemPrefab, _grid.gameObject);
        _itemPrefab.SetActive(false);
        GameObject go = _itemPool.AddChild(_grid.gameObject);
        go.SetActive(true);
        AccountMoveSlot slot = go.GetComponent<AccountMoveSlot>();
        return slot;
    }

    void UpdateUI()
    {
        ClearData();

        PackageMigrateRewardsInfo rewardInfo = AccountMovePayload.Instance.GetAccountMigrateRewardInfo();
        if(rewardInfo != null && rewardInfo.Rewards != null)
        {
            foreach(var item in rewardInfo.Rewards.rewards)
            {
                long itemId = 0;
                // A key that does not parse gives item id 0. The dictionary value is the item
                // count.
                long.TryParse(item.Key, out itemId);
                AccountMoveSlot slot = GenerateSlot();

                slot.SetData(itemId, item.Value);
            }
        }
        Reposition();
    }

    void UpdateMainUI()
    {
        // The name stays empty until the server reply fills it.
        _labelPlayerName.text = string.Empty;
        AccountMovePayload.Instance.GetAccountMigrateInfo((ret, data) =>
        {
            // null != this uses Unity's object equality, so a popup destroyed before the reply
            // skips the UI updates.
            if(ret && null != this)
            {
                Hashtable info = data as Hashtable;
                if(info != null)
                {
                    string userName = string.Empty;
                    string portrait = string.Empty;
                    string iconPath = string.Empty;
                    string allianceTag = string.Empty;
                    string allianceName = string.Empty;
                    long worldId = 0;
                    long lordTitle = 0;
                    DB.DatabaseTools.UpdateData(info, "user_name", ref userName);
                    DB.DatabaseTools.UpdateData(info, "portrait", ref portrait);
                    DB.DatabaseTools.UpdateData(info, "icon", ref iconPath);
                    DB.DatabaseTools.UpdateData(info, "alliance_tag", ref allianceTag);
                    DB.DatabaseTools.UpdateData(info, "alliance_name", ref allianceName);
                    DB.DatabaseTools.UpdateData(info, "world_id", ref worldId);
                    DB.DatabaseTools.UpdateData(info, "lord_title", ref lordTitle);
                    
                    if(!string.IsNullOrEmpty(userName))
                    {
                        // The portrait path is a fixed texture prefix plus the portrait value, and
                        // iconPath is passed as the custom icon.
                        CustomIconLoader.Instance.requestCustomIcon(_portrait, "Texture/Hero/Portrait_Icon/player_portrait_icon_" + portrait, iconPath);
                        LordTitlePayload.Instance.ApplyUserAvator(_portrait, lordTitle);

                        // For example, tag ABC, name Lord and world 12 give "(ABC)Lord.K12".
                        // Without a tag the result is "Lord.K12".
                        if (!string.IsNullOrEmpty(allianceTag))
                        {
                            _labelPlayerName.text = string.Format("({0}){1}.K{2}", allianceTag, userName, worldId);
                        }
                        else
                        {
                            _labelPlayerName.text = string.Format("{0}.K{1}", userName, worldId);
                        }

                        _buttonCancel.isEnabled = true;
                        _buttonMove.isEnabled = true;
                    }
                    else
                    {
                        // A reply with no user name disables both buttons, so neither move nor
                        // cancel can be clicked.
                        _buttonCancel.isEnabled = false;
                        _buttonMove.isEnabled = false;
                    }
                }
            }
        });
    }
}
