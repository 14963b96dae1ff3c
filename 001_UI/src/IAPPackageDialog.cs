/*
 * Dialog that pages through the in-app purchase packages of one group, showing the current package
 * and a list of its rewards. ShowThis closes all popups and fetches the group's packages. When
 * there are none it shows a toast and stops; otherwise it opens the dialog on the first default
 * package. While shown, the dialog listens for package data changes and reloads the group's list
 * after a purchase, closing itself when that list is empty. Previous and next buttons move one
 * package at a time and are hidden at either end.
 */
using System.Collections.Generic;
using static Reward;
using UI;
using UnityEngine;

public class IAPPackageDialog : Dialog
{
    public class Parameter : DialogParameter
    {
        public int StartIndex;
        public List<IAPStorePackage> Packages;
    }

    [SerializeField] private DiamondItem _diamondItem;
    [SerializeField] private UILabel _labelTitle;
    [SerializeField] private IAPStorePackagePanel _panel;
    [SerializeField] private UIComponentList _itemList;
    [SerializeField] private UIButton _buttonPrev;
    [SerializeField] private UIButton _buttonNext;

    private int _currentIndex;
    private List<IAPStorePackage> _packages;
    private IAPStorePackage _currentPackage;
    private List<RewardsValuePair> _rewards;

    public static void ShowThis(long groupID)
    {
        // close dynamic dialogs
        UIManager.inst.CloseAllPopup();

        List<IAPStorePackage> packages =
            IAPStorePackagePayload.Instance.GetPackageListByGroupID(groupID);
        // A null or empty list is treated as no packages.
        if (packages == null || packages.Count == 0)
        {
            UIManager.inst.toast.Show(Utils.XLAT("toast_building_totem_no_pack"));
            return;
        }

        // Opens on the first package marked default, or on the first package when none is marked.
        int startIndex = 0;
        for (int index = 0; index < packages.Count; index++)
        {
            IAPStorePackage package = packages[index];
            if (package.isDefault)
            {
                startIndex = index;
                break;
            }
        }

        IAPPackageDialog.Parameter parameter = new IAPPackageDialog.Parameter();
        parameter.StartIndex = startIndex;
        parameter.Packages = packages;
        UIManager.inst.OpenDlg("IAP/IAPPackageDialog", parameter);
    }

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        Parameter param = orgParam as Parameter;

        if (param != null)
        {
            // The start index is clamped into the list's range. With 4 packages, an index of 7
            // becomes 3 and -1 becomes 0.
            _currentIndex = Mathf.Clamp(param.StartIndex, 0, param.Packages.Count - 1);
            _packages = param.Packages;
        }
        // The reward list is bound to SetItem here, and the change handler added below is removed
        // again in OnHide.
        _itemList.Initialize(SetItem);
        IAPStorePackagePayload.Instance.OnPackageDataChanged += OnPurchaseSucceed;

        _diamondItem.gameObject.SetActive(CustomDefine.IsDiamondEnabled);
        if (CustomDefine.IsDiamondEnabled)
        {
            _diamondItem.SetData(PlayerData.inst.userData.currency.diamond);
        }
        UpdatePackage();
        UpdateButtons();
    }

    public override void OnHide(UIControler.UIParameter orgParam=null)
    {
        base.OnHide(orgParam);
        IAPStorePackagePayload.Instance.OnPackageDataChanged -= OnPurchaseSucceed;
        _itemList.Dispose();
    }

    public void OnBuyClicked()
    {
        // Buys the package currently shown, passing its product id, package id and group id.
        IAPStorePackagePayload.Instance.BuyProduct(_currentPackage.package.productId,_currentPackage.package.id,_currentPackage.group_id);
    }

    public void OnPrevClick()
    {
        if (_currentIndex > 0)
        {
            _currentIndex--;
            UpdatePackage();
            UpdateButtons();
        }
    }

    public void OnNextClick()
    {
        if (_currentIndex < _packages.Count - 1)
        {
            _currentIndex++;
            UpdatePackage();
            UpdateButtons();
        }
    }

    private void UpdatePackage()
    {
        _currentPackage = _packages[_currentIndex];
        _panel.SetData(_currentPackage);

        // The reward list is rebuilt for each package in a fixed order. First comes a lucky card
        // draw reward, when that activity is open and the package grants draws; then the package's
        // own rewards; then its alliance rewards.
        _rewards = new List<RewardsValuePair>();

        if (LuckyCardManager.Instance.IsActivityOpen && _currentPackage.package != null)
        {
            long drawCount = LuckyCardManager.Instance.GetIapRewardCountByPayId(_currentPackage.package.pay_id);
            if (drawCount > 0)
            {
                long itemId = LuckyCardManager.Instance.PropItemInfo.internalId;

                // The draw count is narrowed to int for the reward pair.
                RewardsValuePair rewardsValuePair = new RewardsValuePair(itemId, (int)drawCount);
                _rewards.Add(rewardsValuePair);
            }
        }

        IAPRewardInfo rewardInfo = ConfigManager.inst.DB_IAPRewards.Get(_currentPackage.package.reward_group_id);
        if (rewardInfo != null)
        {
            _rewards.AddRange(rewardInfo.GetRewards());
        }
        IAPRewardInfo allianceRewardInfo =
            ConfigManager.inst.DB_IAPRewards.Get(_currentPackage.package.alliance_reward_group);
        if (allianceRewardInfo != null)
        {
            _rewards.AddRange(allianceRewardInfo.GetRewards());
        }
        // The list is given only the reward count; SetItem reads each row's reward from _rewards
        // by index.
        _itemList.SetData(_rewards.Count,true);
    }

    private void UpdateButtons()
    {
        bool prevEnabled = _currentIndex > 0;
        bool nextEnabled = _currentIndex < _packages.Count - 1;

        Utils.SetActive(_buttonPrev.gameObject, prevEnabled);
        Utils.SetActive(_buttonNext.gameObject, nextEnabled);
    }

    private void SetItem(int index, GameObject go)
    {
        IAPStoreContentRenderer item = go.GetComponent<IAPStoreContentRenderer>();
        RewardsValuePair pair = _rewards[index];
        ItemStaticInfo itemInfo = ConfigManager.inst.DB_Items.GetItem(pair.internalID);
        item.SetData(itemInfo, pair.value);
    }

    // update package after purchase succeed
    private void OnPurchaseSucceed()
    {
        List<IAPStorePackage> packtages =
            IAPStorePackagePayload.Instance.GetPackageListByGroupID(_currentPackage.group.internalId);
        if (packtages != null && packtages.Count > 0)
        {
            _packages = packtages;
            // The current index is clamped again because the refreshed list may be shorter. With
            // index 4 and a new list of 3 packages, it becomes 2.
            _currentIndex = Mathf.Clamp(_currentIndex, 0, _packages.Count - 1);
            UpdatePackage();
            UpdateButtons();
        }
        else
        {
            UIManager.inst.CloseDlg();
        }
    }
}
