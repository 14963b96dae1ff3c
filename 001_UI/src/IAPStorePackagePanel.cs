/*
 * Drives one package card in the store. From an IAPStorePackage it fills the name, gold amounts,
 * discount, prices, description and artwork, plus an optional return-event label, and every frame
 * it refreshes the countdown and the remaining-purchase tip. The owner supplies OnPurchaseBegin
 * and OnPurchaseEnd. Buying from the card calls them directly, and OnMore passes the same
 * delegates to the detail popup so a purchase there reports the same way. When the package falls
 * outside its time window, the card asks IAPStorePackagePayload to announce a data change instead
 * of showing a negative time.
 */
using UI;
using DB;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IAPStorePackagePanel : MonoBehaviour
{
    public UILabel m_PackageName;
    public UITexture m_Post;
    public UITexture m_PostBG;
    public UILabel m_GoldCount1;
    public UILabel m_GoldCount2;
    public UILabel m_GoldBonus;

    public UILabel m_AskBuy;
    public UILabel m_Discount;
    public UILabel m_Duration;
    public UILabel m_Tip;
    public UISprite m_TipBackground;

    public UILabel m_Price1;
    public UILabel m_Price2;
    public UILabel m_gloryCallback;

    public System.Action OnPurchaseBegin;
    public System.Action<long, long> OnPurchaseEnd;

    /// <summary>
    /// Set by SetData. While it is null, the per-frame updates return without touching the labels.
    /// </summary>
    private IAPStorePackage m_StorePackage;

    public void SetData(IAPStorePackage package)
    {
        m_StorePackage = package;
        UpdateUI();
    }

    public System.Action OnDetailButtonClicked;
    public void OnMore()
    {
        // The delegates are copied into the parameter now, so reassigning them on the panel later
        // does not reach an already open popup.
        IAPStorePackageMorePopup.Parameter parameter = new IAPStorePackageMorePopup.Parameter();
        parameter.package = m_StorePackage;
        parameter.OnPurchaseBegin = OnPurchaseBegin;
        parameter.OnPurchaseEnd = OnPurchaseEnd;
        UIManager.inst.OpenPopup("IAP/IAPStoreMoreInfoPopup", parameter);

        if (OnDetailButtonClicked != null)
        {
            OnDetailButtonClicked();
        }
    }

    public void OnBuy()
    {
        if (OnPurchaseBegin != null)
        {
            OnPurchaseBegin();
        }
        IAPStorePackagePayload.Instance.BuyProduct(m_StorePackage.package.productId, m_StorePackage.id, m_StorePackage.group_id, () =>
        {
            if (OnPurchaseEnd != null)
            {
                // Reports the group and package internal ids so the owner can tell which card was
                // bought.
                OnPurchaseEnd(m_StorePackage.group.internalId, m_StorePackage.package.internalId);
            }
        });
    }

    private void UpdateUI()
    {
        IAPPackageInfo package = m_StorePackage.package;

        // The bool conversion of a Unity object is false when the label is unassigned or
        // destroyed, so the name label is optional.
        if ((bool)m_PackageName)
        {
            m_PackageName.text = I2.Loc.ScriptLocalization.Get(m_StorePackage.group.name, true);
        }

        var goldCount = I2.Loc.ScriptLocalization.Get("id_gold", true) + " +" + Utils.FormatThousands(package.gold.ToString());
        // Both gold labels get the same text.
        m_GoldCount2.text = m_GoldCount1.text = goldCount;

        Dictionary<string, string> para = new Dictionary<string, string>();
        para.Add("0", Utils.FormatThousands(package.bonus_gold.ToString()));
        // The bonus amount fills placeholder "0" of the localized description.
        m_GoldBonus.text = I2.Loc.ScriptLocalization.GetWithPara("iap_gold_package_contents_value_description", para, true);
        m_Discount.text = package.discount.ToString() + "%";
        UpdateDuration();
        UpdateTimes();

        var priceValue = PaymentManager.Instance.GetRealPrice(m_StorePackage.package.productId, m_StorePackage.package.pay_id);
        // Same percentage scaling as the detail popup, so the card and the popup show matching
        // prices.
        priceValue = priceValue * package.discount / 100.0;
        string currencyCode = PaymentManager.Instance.GetCurrencyCode(m_StorePackage.package.productId, m_StorePackage.package.pay_id);

        m_Price1.text = currencyCode + Utils.FormatThousands(priceValue.ToString("f2"));
        m_Price2.text = PaymentManager.Instance.GetFormattedPrice(m_StorePackage.package.productId, m_StorePackage.package.pay_id);
        m_AskBuy.text = I2.Loc.ScriptLocalization.Get(package.description, true);

        // The return-event label shows only when the callback activity targets this card's group,
        // still has time left and the player is a returning user. In every other case it is
        // hidden, so a reused card keeps no stale label.
        if (GloryCallbackActivityPayload.Instance.Activity != null)
        {
            string cGpId = GloryCallbackActivityPayload.Instance.Activity.CallbackPackageGroupId;
            if (cGpId == m_StorePackage.group.id &&
                GloryCallbackActivityPayload.Instance.Activity.RemainTime > 0 &&
                GloryCallbackActivityPayload.Instance.Activity.UserType == (long)GloryCallbackActivityPayload.USER_TYPE.RETURN)
            {
                if ((null != m_gloryCallback))
                {
                    m_gloryCallback.gameObject.SetActive(true);
                    m_gloryCallback.text = Utils.XLAT("event_prestige_return_title");
                }
            }
            else
            {
                if ((null != m_gloryCallback))
                {
                    m_gloryCallback.gameObject.SetActive(false);
                }
            }
        }
        else
        {
            if ((null != m_gloryCallback))
            {
                m_gloryCallback.gameObject.SetActive(false);
            }
        }

        BuilderFactory.Instance.HandyBuild(m_Post, m_StorePackage.group.GraphPath, null);
        BuilderFactory.Instance.HandyBuild(m_PostBG, m_StorePackage.group.GraphBackGroudPath, null, false, true);
    }

    /// <summary>
    /// Loads the poster and its background on two successive frames instead of in one call.
    /// </summary>
    IEnumerator UpdateTexture()
    {
        yield return null;
        BuilderFactory.Instance.HandyBuild(m_Post, m_StorePackage.group.GraphPath, null);
        yield return null;
        BuilderFactory.Instance.HandyBuild(m_PostBG, m_StorePackage.group.GraphBackGroudPath, null, false, true);
    }

    private void UpdateDuration()
    {
        if (m_StorePackage == null)
            return;
        int time = (int)m_StorePackage.LeftTime;
        // Zero still shows a time. Only -1 from LeftTime, meaning outside the window, triggers the
        // notification, and because this runs from Update it is pushed on every frame while the
        // card stays expired.
        if (time >= 0)
        {
            m_Duration.text = Utils.FormatTime(time, true, false, true);
        }
        else
        {
            IAPStorePackagePayload.Instance.PushPackageDataChanged();
        }
    }

    private void UpdateTimes()
    {
        if (m_StorePackage == null)
            return;
        // Fixed-time groups pick the "once" tip by max_quantity, other groups by the package's
        // times field. The two remaining branches are the same for both.
        if (m_StorePackage.group.type == IAPPackageType.fixedTime)
        {
            if (m_StorePackage.PurchaseCount == 0 && m_StorePackage.max_quantity == 1)
            {
                m_Tip.text = I2.Loc.ScriptLocalization.Get("iap_gold_once", true);
                m_TipBackground.gameObject.SetActive(true);
            }
            else if (m_StorePackage.LeftPurchaseCount < 0)
            {
                m_Tip.text = string.Empty;
                m_TipBackground.gameObject.SetActive(false);
            }
            else
            {
                // Example: max_quantity 5 and quantity 2 show the remaining-count tip with 3.
                m_Tip.text = string.Format(I2.Loc.ScriptLocalization.Get("iap_gold_num_remaining", true), m_StorePackage.LeftPurchaseCount);
                m_TipBackground.gameObject.SetActive(true);
            }
        }
        else
        {
            if (m_StorePackage.PurchaseCount == 0 && m_StorePackage.package.times == 1)
            {
                m_Tip.text = I2.Loc.ScriptLocalization.Get("iap_gold_once", true);
                m_TipBackground.gameObject.SetActive(true);
            }
            else if (m_StorePackage.LeftPurchaseCount < 0)
            {
                m_Tip.text = string.Empty;
                m_TipBackground.gameObject.SetActive(false);
            }
            else
            {
                m_Tip.text = string.Format(I2.Loc.ScriptLocalization.Get("iap_gold_num_remaining", true), m_StorePackage.LeftPurchaseCount);
                m_TipBackground.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Runs each frame so the countdown and tip follow server time and purchase counts without
    /// another SetData.
    /// </summary>
    void Update()
    {
        UpdateDuration();
        UpdateTimes();
    }
}
