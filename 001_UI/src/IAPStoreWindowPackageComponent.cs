/*
 * One package cell in the store grid. SetData stores the package and the buy callback, draws the
 * cell, shows the countdown and resets the transition. The arrows swap to the payload's previous
 * or next package and redraw through an animation. The window's per-second OnSecond keeps the
 * remaining time current and reports a data change once the time runs out. The reward slots show
 * the chosen alliance reward first, then the package's display rewards.
 */
using System.Collections.Generic;
using UnityEngine;

public class IAPStoreWindowPackageComponent : MonoBehaviour
{
    public UIWidget Root;
    public UITexture TexIcon;
    public UILabel LabelGold;
    public UILabel LabelGoldShadow;
    public UILabel LabelGoldExtra;
    public GameObject GoNext;
    public GameObject GoPrev;
    public IAPStoreWindowItemComponent[] ItemList;
    public UILabel LabelTimesPackage;
    public Transform RootGroupLabel;
    public IAPPackageGroupLabel GroupLabel;
    public UILabel LabelTitle;
    public UILabel LabelRemainTime;
    public UIButton ButtonBuy;
    public UILabel LabelPrice;
    public UITexture bgTexture;
    [SerializeField]
    GameObject _currencyPriceItem;
    [SerializeField]
    DiamondPriceItem _diamondPriceItem;

    IAPStorePackage _packageData;
    System.Action<IAPStorePackage> _callbackBuy;
    System.Action _callbackDirty;

    public void SetData(IAPStorePackage packageData, System.Action<IAPStorePackage> callbackBuy)
    {
        _packageData = packageData;
        _callbackBuy = callbackBuy;
        UpdateUI();
        OnSecond();
        UITransition.Reset(Root);
    }

    public void OnSecond()
    {
        // A negative LeftTime means the package has run out. Instead of showing a time, the cell
        // asks the payload to push a package data change, to which the window reacts by redrawing
        // the grid.
        if (_packageData.LeftTime >= 0)
        {
            LabelRemainTime.text = Utils.FormatTime((int)_packageData.LeftTime, true, false, true);
        }
        else
        {
            IAPStorePackagePayload.Instance.PushPackageDataChanged();
        }
    }

    public void OnNextClick()
    {
        _packageData = IAPStorePackagePayload.Instance.GetNextPackage(_packageData);
        // _packageData changes at once and only the redraw waits for the transition, so a buy
        // click during the animation buys the new package.
        UITransition.Execute(Root, UpdateUI);
    }

    public void OnPrevClick()
    {
        _packageData = IAPStorePackagePayload.Instance.GetPrevPackage(_packageData);
        UITransition.Execute(Root, UpdateUI);
    }

    public void OnDetailClick()
    {
        IAPStorePackageMorePopup.Parameter p = new IAPStorePackageMorePopup.Parameter();
        p.package = _packageData;
        UI.UIManager.inst.OpenPopup("IAP/IAPStoreMoreInfoPopup", p);
    }

    public void OnBuyClick()
    {
        if (_callbackBuy != null)
        {
            _callbackBuy(_packageData);
        }
    }

    void UpdateUI()
    {
        if (_diamondPriceItem)
        {
            _diamondPriceItem.gameObject.SetActive(CustomDefine.IsDiamondEnabled);
        }

        if (_currencyPriceItem)
        {
            _currencyPriceItem.SetActive(!CustomDefine.IsDiamondEnabled);
        }

        if (CustomDefine.IsDiamondEnabled && _diamondPriceItem)
        {
            _diamondPriceItem.SetData(_packageData.package, OnBuyClick);
        }
        else
        {
            LabelPrice.text = PaymentManager.Instance.GetFormattedPrice(_packageData.package.productId, _packageData.package.pay_id);
        }
        Utils.SetPortrait(TexIcon, _packageData.group.GraphPath);

        BuilderFactory.Instance.HandyBuild(bgTexture, _packageData.group.LabelGraphBackGroudPath, null, true, true, string.Empty);
        // A single-purchase package not yet bought shows the "once" text. A negative
        // LeftPurchaseCount hides the label. Otherwise the remaining count shows, for example 3.
        if (_packageData.PurchaseCount == 0 && _packageData.max_quantity == 1)
        {
            LabelTimesPackage.gameObject.SetActive(true);
            LabelTimesPackage.text = Utils.XLAT("iap_gold_once");
        }
        else if (_packageData.LeftPurchaseCount < 0)
        {
            LabelTimesPackage.gameObject.SetActive(false);
        }
        else
        {
            LabelTimesPackage.gameObject.SetActive(true);
            LabelTimesPackage.text = Utils.XLAT("iap_gold_num_remaining", "0", _packageData.LeftPurchaseCount.ToString());
        }
        LabelTitle.text = Utils.XLAT(_packageData.group.name);
        string gold = Utils.XLAT("id_gold") + Utils.FormatThousands(_packageData.package.gold.ToString());
        LabelGold.text = LabelGoldShadow.text = gold;
        LabelGoldExtra.text = Utils.XLAT("iap_gold_package_contents_value_description", "0", Utils.FormatThousands(_packageData.package.bonus_gold.ToString()));

        // Each arrow shows only when a previous or next package exists.
        var pkgPrev = IAPStorePackagePayload.Instance.GetPrevPackage(_packageData);
        var pkgNext = IAPStorePackagePayload.Instance.GetNextPackage(_packageData);
        Utils.SetActive(GoPrev, pkgPrev != null);
        Utils.SetActive(GoNext, pkgNext != null);

        List<Reward.RewardsValuePair> rewardsList = new List<Reward.RewardsValuePair>();
        var allianceRewards = ConfigManager.inst.DB_IAPRewards.Get(_packageData.package.alliance_reward_group);
        if (allianceRewards != null && allianceRewards.Rewards != null)
        {
            var temp = allianceRewards.GetRewards();
            // From the alliance rewards, only the reward matching DisplayRewardID_1 is shown, and
            // it takes the first slot.
            var tempReward = temp.Find((obj) => { return obj.internalID == allianceRewards.DisplayRewardID_1; });
            if (tempReward != null)
            {
                rewardsList.Add(tempReward);
            }
        }

        var rewards = ConfigManager.inst.DB_IAPRewards.Get(_packageData.package.reward_group_id);
        if (rewards != null && rewards.Rewards != null)
        {
            var temp = rewards.GetRewards();
            for (int i = 0; i < temp.Count; i++)
            {
                var tempReward = temp[i];
                // From the package's own rewards, those matching display id 1 or 2 follow, in
                // reward order.
                if (tempReward.internalID == rewards.DisplayRewardID_1 || tempReward.internalID == rewards.DisplayRewardID_2)
                {
                    rewardsList.Add(tempReward);
                }
            }
        }

        // Rewards fill the slots in order, and surplus slots are hidden. With 3 slots and 2
        // rewards, slots 0 and 1 are filled and slot 2 is hidden; rewards beyond the slot count
        // are not shown.
        for (int i = 0; i < ItemList.Length; i++)
        {
            var itemUI = ItemList[i];
            if (i < rewardsList.Count)
            {
                var reward = rewardsList[i];
                var itemInfo = ConfigManager.inst.DB_Items.GetItem(reward.internalID);
                itemUI.SetData(itemInfo, reward.value);
                itemUI.gameObject.SetActive(true);
            }
            else
            {
                itemUI.gameObject.SetActive(false);
            }
        }
        GroupLabel.SetData(_packageData.group.Label);
    }
}
