/*
 * Lists one AccountBindItem for each account type that AccountManager allows to show, so the
 * player can manage bindings. UpdateUI runs once on open and adds each item as a grid child
 * through NGUITools, and OnClose calls Clear on every item and forgets them. Items are added in
 * the order TalsaVio, WeChat, Facebook, the platform item, then VK, which differs from the order
 * used in AccountDialog.
 */
using System.Collections.Generic;
using UnityEngine;

public class AccountManagementPopup : UI.Popup
{
    public AccountBindItem itemPrefab;
    public UIGrid grid;
    public UIScrollView scroll;

    List<AccountBindItem> _totals = new List<AccountBindItem>();

    public override void OnOpen(UI.UIControler.UIParameter orgParam)
    {
        base.OnOpen(orgParam);
        UpdateUI();
    }

    public override void OnClose(UI.UIControler.UIParameter orgParam)
    {
        base.OnClose(orgParam);
        for (int i = 0; i < _totals.Count; ++i)
        {
            _totals[i].Clear();
        }
        _totals.Clear();
    }

    /// <summary>
    /// Creates a child of the grid from itemPrefab, activates it, sets it up for its type and
    /// tracks it for OnClose.
    /// </summary>
    AccountBindItem AddItem(Ixnelix.IxnelixAccountType type)
    {
        GameObject itemObj = NGUITools.AddChild(grid.gameObject, itemPrefab.gameObject);
        NGUITools.SetActive(itemObj, true);
        var item = itemObj.GetComponent<AccountBindItem>();
        item.SetData(type);
        _totals.Add(item);
        return item;
    }

    // show account
    void UpdateUI()
    {
        if (AccountManager.Instance.CanShowKG())
        {
            AddItem(Ixnelix.IxnelixAccountType.FPAccountTypeTalsaVio);
        }
        if (AccountManager.Instance.CanShowWechat())
        {
            AddItem(Ixnelix.IxnelixAccountType.FPAccountTypeWechat);
        }
        if (AccountManager.Instance.CanShowFacebook())
        {
            AddItem(Ixnelix.IxnelixAccountType.FPAccountTypeFacebook);
        }
        if (Application.platform == RuntimePlatform.Android)
        {
            if (AccountManager.Instance.CanShowGoolgePlay())
            {
                AddItem(Ixnelix.IxnelixAccountType.FPAccountTypeGooglePlus);
            }
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // Game Center is added on iPhone with no CanShow check. Platforms other than Android
            // and iPhone get no platform item.
            AddItem(Ixnelix.IxnelixAccountType.FPAccountTypeGameCenter);
        }
        if (AccountManager.Instance.CanShowVK())
        {
            AddItem(Ixnelix.IxnelixAccountType.FPAccountTypeVK);
        }
    }

    public void OnCloseHandler()
    {
        UI.UIManager.inst.ClosePopup(ID);
    }

    public void OnHelp()
    {
        AccountManager.Instance.ShowFASQs();
    }
}
