/*
 * Shows a detail popup for one store package: its name, its discounted and store prices, its
 * rewards and a live countdown, with a buy button. OnOpen takes the Parameter from the opener and
 * fills the labels. It then spawns one renderer per reward from the package's normal and alliance
 * reward groups into the grid, and OnClose destroys those renderers. Buying fires OnPurchaseBegin,
 * starts the purchase through IAPStorePackagePayload and closes the popup at once. OnPurchaseEnd
 * is then run by the purchase callback after the popup has closed, through the captured
 * m_Parameter.
 */
using DB;
using System.Collections.Generic;
using UI;
using UnityEngine;

public class IAPStorePackageMorePopup : Popup
{
    public UILabel m_PackageName;
    public UILabel m_Price1;
    public UILabel m_Price2;
    public UILabel m_Duration;
    public GameObject m_ItemPrefab;
    public UIScrollView m_ScrollView;
    public UIGrid m_Grid;
    /// <summary>
    /// Renderers created by UpdateData, kept so ClearData can destroy them before a refill and on
    /// close.
    /// </summary>
    private List<IAPStoreContentRenderer> m_ItemList = new List<IAPStoreContentRenderer>();
    private Parameter m_Parameter;

    public new class Parameter : Popup.PopupParameter
    {
        public IAPStorePackage package;
        public System.Action OnPurchaseBegin;
        public System.Action<long, long> OnPurchaseEnd;
    }

    public override void OnOpen(UIControler.UIParameter orgParam)
    {
        base.OnOpen(orgParam);
        // Must be a Parameter carrying a decoded package, because UpdateUI reads it straight away.
        m_Parameter = orgParam as Parameter;
        UpdateUI();
    }

    public override void OnClose(UIControler.UIParameter orgParam)
    {
        base.OnClose(orgParam);
        ClearData();
    }

    public void OnClosePressed()
    {
        UIManager.inst.ClosePopup(ID);
    }

    public void OnBuy()
    {
        if (m_Parameter.OnPurchaseBegin != null)
        {
            m_Parameter.OnPurchaseBegin();
        }

        IAPStorePackagePayload.Instance.BuyProduct(m_Parameter.package.package.productId, m_Parameter.package.id, m_Parameter.package.group_id, () =>
        {
            if (m_Parameter.OnPurchaseEnd != null)
            {
                m_Parameter.OnPurchaseEnd(m_Parameter.package.group.internalId, m_Parameter.package.package.internalId);
            }
        });
        OnClosePressed();
    }

    private void UpdateUI()
    {
        IAPStorePackage package = m_Parameter.package;
        m_PackageName.text = I2.Loc.ScriptLocalization.Get(package.group.name, true);
        var priceValue = PaymentManager.Instance.GetRealPrice(package.package.productId, package.package.pay_id);
        // discount acts as a percentage of the real price, so 20.00 with discount 250 gives 50.00.
        // m_Price1 shows this scaled figure and m_Price2 the store's own formatted price.
        priceValue = priceValue * package.package.discount / 100.0;
        var currencyCode = PaymentManager.Instance.GetCurrencyCode(package.package.productId, package.package.pay_id);
        // Rounded to two decimals before thousands grouping, with the currency code prefixed
        // directly.
        m_Price1.text = currencyCode + Utils.FormatThousands(priceValue.ToString("f2"));
        m_Price2.text = PaymentManager.Instance.GetFormattedPrice(package.package.productId, package.package.pay_id);
        UpdateData();
    }

    private void ClearData()
    {
        for (int i = 0; i < m_ItemList.Count; i++)
        {
            var item = m_ItemList[i];
            item.gameObject.SetActive(false);
            // Detached before Destroy, which Unity defers to the end of the frame, so the
            // Reposition in the same frame does not lay out the old items.
            item.transform.parent = null;
            GameObject.Destroy(item.gameObject);
        }
        m_ItemList.Clear();
    }

    private void UpdateData()
    {
        ClearData();

        IAPPackageInfo package = m_Parameter.package.package;

        IAPRewardInfo normalRewardInfo = ConfigManager.inst.DB_IAPRewards.Get(package.reward_group_id);
        // If either lookup yields null or has no Rewards, the overload adds nothing for it.
        IAPRewardInfo allianceRewardInfo = ConfigManager.inst.DB_IAPRewards.Get(package.alliance_reward_group);

        UpdateData(normalRewardInfo);
        UpdateData(allianceRewardInfo);

        // Layout runs once after both groups are added, so all normal rewards come before the
        // alliance rewards.
        m_Grid.Reposition();
        m_ScrollView.ResetPosition();
    }

    private void UpdateData(IAPRewardInfo rewardInfo)
    {
        if (rewardInfo == null || rewardInfo.Rewards == null)
            return;

        List<Reward.RewardsValuePair> rewards = rewardInfo.GetRewards();
        // Sorted within each reward group by item Priority, lowest first.
        rewards.Sort(Compare);

        for (int i = 0; i < rewards.Count; ++i)
        {
            Reward.RewardsValuePair reward = rewards[i];
            long itemId = reward.internalID;
            int itemCount = reward.value;
            ItemStaticInfo itemStaticInfo = ConfigManager.inst.DB_Items.GetItem(itemId);

            GameObject go = GameObject.Instantiate(m_ItemPrefab) as GameObject;
            go.SetActive(true);
            go.transform.parent = m_Grid.transform;
            // Scale is reset after reparenting so the item shows at the grid's own scale.
            go.transform.localScale = Vector3.one;

            IAPStoreContentRenderer itemController = go.GetComponent<IAPStoreContentRenderer>();
            itemController.SetData(itemStaticInfo, itemCount);
            m_ItemList.Add(itemController);
        }
    }

    private void Update()
    {
        if (m_Parameter == null || m_Parameter.package == null)
            return;
        // Counts down against server time to the earlier of endTime and the group's end, as the
        // card does. Once that has passed, the label stays at zero instead of going negative.
        int time = (int)m_Parameter.package.LeftTime;
        if (time > 0)
        {
            m_Duration.text = Utils.FormatTime(time, true, false, true);
        }
        else
        {
            m_Duration.text = Utils.FormatTime(0, true, false, true);
        }
    }

    private static int Compare(Reward.RewardsValuePair x, Reward.RewardsValuePair y)
    {
        ItemStaticInfo xItem = ConfigManager.inst.DB_Items.GetItem(x.internalID);
        ItemStaticInfo yItem = ConfigManager.inst.DB_Items.GetItem(y.internalID);
        // Subtraction comparer: a lower Priority sorts first. Each comparison repeats both item
        // lookups.
        return xItem.Priority - yItem.Priority;
    }
}
