/*
 * One gold offer cell in the store grid. SetData stores the offer and the buy callback, then
 * redraws the cell. Depending on whether diamonds are enabled, the price is shown by the diamond
 * price item or by the two price labels. An overbalance offer shows the extra gold, a type-based
 * tip and the "good" buy button; otherwise the plain buy button and the alternate title show.
 */
using UnityEngine;

public class IAPStoreWindowGoldComponent : MonoBehaviour
{
    public GameObject hotObj;
    public UILabel LabelTitle;
    public UILabel LabelTitleOver;
    public UILabel LabelGold;
    public UILabel LabelGoldExtra;
    public UITexture TexIcon;
    public UILabel LabelTip;
    public IAPPackageGroupLabel GroupLabel;
    public UIButton ButtonGoodBuy;
    public UILabel LabelGoodPrice;
    public UIButton ButtonNormalBuy;
    public UILabel LabelNormalPrice;
    [SerializeField]
    GameObject _currencyPriceItem;
    [SerializeField]
    DiamondPriceItem _diamondPriceItem;

    IAPGoldInfo _goldInfo;
    System.Action<IAPGoldInfo> _callbackBuy;

    public void SetData(IAPGoldInfo goldInfo, System.Action<IAPGoldInfo> callbackBuy)
    {
        _goldInfo = goldInfo;
        _callbackBuy = callbackBuy;
        UpdateUI();
    }

    /// <summary>
    /// Also handed to the diamond price item as its buy action. Before SetData supplies a callback,
    /// it does nothing.
    /// </summary>
    public void OnBuy()
    {
        if (_callbackBuy != null)
        {
            _callbackBuy(_goldInfo);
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

        // If diamonds are enabled but no diamond item is assigned, the price labels are filled
        // instead.
        if (CustomDefine.IsDiamondEnabled && _diamondPriceItem)
        {
            _diamondPriceItem.SetData(_goldInfo, OnBuy);
        }
        else
        {
            // Both labels get the same price because only one of the two buy buttons is active.
            LabelGoodPrice.text = PaymentManager.Instance.GetFormattedPrice(_goldInfo.productId, _goldInfo.id);
            LabelNormalPrice.text = PaymentManager.Instance.GetFormattedPrice(_goldInfo.productId, _goldInfo.id);
        }

        NGUITools.SetActive(hotObj, !string.IsNullOrEmpty(_goldInfo.tag));

        string gold = _goldInfo.gold.ToString();
        LabelTitle.text = Utils.XLAT("gold_package_name", "0", gold);
        LabelTitleOver.text = Utils.XLAT("gold_package_name", "0", gold);
        LabelGold.text = Utils.FormatThousands(gold);

        // One flag switches the tip, extra gold, alternate title and buy buttons together.
        bool isOverbalance = _goldInfo.IsOverbalance;
        NGUITools.SetActive(LabelTip.gameObject, isOverbalance);
        NGUITools.SetActive(LabelTitleOver.gameObject, !isOverbalance);
        NGUITools.SetActive(LabelGoldExtra.gameObject, isOverbalance);
        if (isOverbalance)
        {
            LabelGoldExtra.text = string.Format(Utils.XLAT("iap_gold_store_first_purchase_reward"), Utils.FormatThousands(_goldInfo.ex_gold.ToString()));
            // Types other than 0, 1 and 2 leave the tip text from an earlier SetData.
            switch (_goldInfo.type)
            {
                case 1:
                    LabelTip.text = I2.Loc.ScriptLocalization.Get("iap_gold_once");
                    break;
                case 2:
                    LabelTip.text = I2.Loc.ScriptLocalization.Get("iap_gold_daily_limit");
                    break;
                case 0:
                    LabelTip.text = string.Empty;
                    break;
            }
        }

        BuilderFactory.Instance.HandyBuild(TexIcon, _goldInfo.IconPath, null, true, true, string.Empty);

        ButtonGoodBuy.gameObject.SetActive(isOverbalance);
        ButtonNormalBuy.gameObject.SetActive(!isOverbalance);
    }
}
