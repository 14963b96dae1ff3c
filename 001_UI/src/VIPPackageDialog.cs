/*
 * Shows the player's VIP progress and lets them page through VIP-level packages, buying any
 * unlocked package that has purchases left. OnShow picks the package for the current VIP level,
 * sets up the reward pool, and subscribes to the activity-closed, payment-success and per-second
 * events that OnHide removes again. UpdateVIP fills the level and progress area, and UpdatePackage
 * redraws the selected package. The prev and next handlers move _index through the config list and
 * redraw through a transition. A payment for the package group refreshes the package and plays a
 * reward-collection animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UI;


public class VIPPackageDialog : Dialog
{
    [SerializeField]
    private UITexture _texPortrait;
    [SerializeField]
    private UILabel _labelRemainTime;
    [SerializeField]
    private UILabel _labelVIPLevel;
    [SerializeField]
    private UIProgressBar _progressVIP;
    [SerializeField]
    private UILabel _labelProgress;
    [SerializeField]
    private UILabel _labelLack;

    [SerializeField]
    private UIWidget _packageRoot;
    [SerializeField]
    private UILabel _labelPackageName;
    [SerializeField]
    private UITexture _texPackage;
    [SerializeField]
    private UILabel _labelRemainTimes;
    [SerializeField]
    private UILabel _labelNoTip;
    [SerializeField]
    private UILabel _labelVIPTip;
    [SerializeField]
    private UIButton _buttonBuy;
    [SerializeField]
    private UIButton _buttonGoTo;
    [SerializeField]
    private UILabel _labelPrice;
    [SerializeField]
    private GameObject _goLock;
    [SerializeField]
    private GameObject _goPrev;
    [SerializeField]
    private GameObject _goNext;

    [SerializeField]
    private IAPStoreContentRenderer _templateReward;
    [SerializeField]
    private UIScrollView _scrollView;
    [SerializeField]
    private UIGrid _grid;

    /// <summary>
    /// The handlers here keep _index and _config on the same entry of _configList.
    /// </summary>
    private List<VIPPackageLevelConfig> _configList;
    private int _index;
    private VIPPackageLevelConfig _config;
    private DB.VIPPackageData _data;

    private GameObjectPool _pool = new GameObjectPool();
    private List<IAPStoreContentRenderer> _componentList = new List<IAPStoreContentRenderer>();

    public override void OnShow(UIControler.UIParameter orgParam = null)
    {
        base.OnShow(orgParam);

        _configList = ActivityManager.Instance.vipPackageData.ConfigList;

        // 初始选择适合当前VIP等级的包
        for (int index = 0; index < _configList.Count; index++)
        {
            var config = _configList[index];
            if (config.Level == PlayerData.inst.hostPlayer.VIPLevel)
            {
                _index = index;
                _config = config;
                break;
            }
        }

        // Falls back to the first entry, so _configList needs at least one entry.
        if (_config == null)
        {
            // 如果没有适合当前VIP等级的包，默认选择第一个
            _index = 0;
            _config = _configList[0];
        }

        // The template is the pool's source and is hidden, so only pooled copies appear in the
        // grid.
        _pool.Initialize(_templateReward.gameObject, _grid.gameObject);
        _templateReward.gameObject.SetActive(false);

        CustomIconLoader.Instance.requestCustomIcon(_texPortrait, PlayerData.inst.userData.PortraitIconPath, PlayerData.inst.userData.Icon, false);

        VIPPackageManager.Instance.OnActivityClosed += OnActivityClosed;
        MessageHub.inst.GetPortByAction("payment_success").AddEvent(OnPushPaymentSuccess);
        // Subscribed only when the Oscillator exists; OnHide applies the same check when removing
        // the handler.
        if (Oscillator.IsAvailable)
        {
            Oscillator.Instance.secondEvent += OnSecond;
        }

        // UpdateVIP also fills the remaining-time label through OnSecond; UpdatePackage then draws
        // the selected package.
        UpdateVIP();
        UpdatePackage();
    }

    public override void OnHide(UIControler.UIParameter orgParam = null)
    {
        base.OnHide(orgParam);

        if (Oscillator.IsAvailable)
        {
            Oscillator.Instance.secondEvent -= OnSecond;
        }
        VIPPackageManager.Instance.OnActivityClosed -= OnActivityClosed;
        MessageHub.inst.GetPortByAction("payment_success").RemoveEvent(OnPushPaymentSuccess);

        _pool.Clear();
    }

    private void OnSecond(int second)
    {
        var remainTime = ActivityManager.Instance.vipPackageData.RemainTime;
        // Called each second; once the remaining time goes negative, the dialog closes itself. At
        // or below 1800 the label turns red, otherwise it takes the hex colour.
        if (remainTime >= 0)
        {
            var time = Utils.FormatTime(remainTime, true, false, true);
            _labelRemainTime.text = Utils.XLAT("vip_premium_bundle_remaining_time", "0", time);
            _labelRemainTime.color = remainTime <= 1800 ? ColorConstant.Red : Utils.GetColorFromHex(0xFD8900);
        }
        else
        {
            UIManager.inst.CloseDlg();
        }
    }

    private void OnActivityClosed()
    {
        UIManager.inst.CloseAllPopup();
        // Closes every popup as well as the dialog.
        UIManager.inst.CloseDlg();
    }

    private void OnPushPaymentSuccess(object obj)
    {
        Hashtable table = obj as Hashtable;
        if(table == null)
        {
            return;
        }

        // Only payments carrying this group id react; others are ignored.
        if(table.ContainsKey("group_id"))
        {
            string groupID = table["group_id"].ToString();

            if(groupID == "vip_time_limit_package")
            {
                // Redraws the package, then queues one reward icon per reward of the currently
                // selected config for the collection animation.
                UpdatePackage();

                RewardsCollectionAnimator.Instance.Clear();

                // RewardList and CountList are read in parallel, so CountList needs at least as
                // many entries as RewardList.
                for(int i=0; i< _config.RewardList.Count; i++)
                {
                    var item = _config.RewardList[i];
                    var count = _config.CountList[i];

                    var itemData = ConfigManager.inst.DB_Items.GetItem(item);

                    ItemRewardInfo.Data itemInfoData = new ItemRewardInfo.Data();
                    itemInfoData.count = count;
                    itemInfoData.icon = itemData.ImagePath;

                    RewardsCollectionAnimator.Instance.items.Add(itemInfoData);
                }
                RewardsCollectionAnimator.Instance.CollectItems(true);
            }
        }
    }
    #region 按钮点击
    public void OnAddVIPClicked()
    {
        UIManager.inst.OpenDlg("VIP/VIPPointItemsDlg", (UIControler.UIParameter)null);
    }

    public void OnPrevClicked()
    {
        _index -= 1;

        // At the first package the index is restored and nothing is redrawn.
        if (_index < 0)
        {
            _index = 0;
            return;
        }

        _config = _configList[_index];
        // _config is switched before the transition, which then runs UpdatePackage on
        // _packageRoot.
        UITransition.Execute(_packageRoot, UpdatePackage);
    }

    public void OnNextClicked()
    {
        _index += 1;

        // At the last package the index is restored and nothing is redrawn.
        if (_index > _configList.Count - 1)
        {
            _index = _configList.Count - 1;
            return;
        }

        _config = _configList[_index];
        UITransition.Execute(_packageRoot, UpdatePackage);
    }

    public void OnBuyClicked()
    {
        VIPPackageManager.Instance.BuyPackage(_config);
    }

    #endregion
    #region UI
    private void UpdateVIP()
    {
        long currentPoint = PlayerData.inst.hostPlayer.VIPPoints;
        VIP_Level_Info vipInfo = PlayerData.inst.hostPlayer.VIPLevelInfo;
        var maxLevel = ConfigManager.inst.DB_VIP_Level.GetMaxLevel();

        _labelVIPLevel.text = PlayerData.inst.hostPlayer.VIPLevel.ToString();

        // Below max level, progress is points over the next level's requirement. Example: 1500
        // points and a requirement of 3000 give 0.5, the label 1500/3000 and 1500 still needed.
        if (vipInfo.Level != maxLevel)
        {
            // 可以升级到更高的VIP
            VIP_Level_Info nextLevelInfo = ConfigManager.inst.DB_VIP_Level.levelDatas[vipInfo.Level + 1];
            // The 1f factor keeps the division in floating point.
            _progressVIP.value = currentPoint * 1f / nextLevelInfo.req_value_1;
            _labelProgress.text = currentPoint.ToString() + "/" + nextLevelInfo.req_value_1.ToString();
            _labelLack.text = Utils.XLAT("vip_points_needed_to_upgrade_description", "2", nextLevelInfo.Level, "1", nextLevelInfo.req_value_1 - currentPoint);
        }
        else
        {
            _progressVIP.value = 1;
            _labelProgress.text = Utils.XLAT("dragon_max_level");
            // VIP等级已是最高
            _labelLack.text = string.Empty;
        }

        // Fills the remaining-time label right away instead of waiting for the first tick.
        OnSecond(0);
    }

    private void UpdatePackage()
    {
        _labelPackageName.text = Utils.XLAT("vip_level_bundle", "0", _config.Level.ToString());
        _data = VIPPackageManager.Instance.GetData(_config.Level);

        // Renderers from the previous package go back to the pool before new ones are taken, so
        // paging reuses objects.
        for(int i=0; i< _componentList.Count; i++)
        {
            var component = _componentList[i];
            _pool.Release(component.gameObject);
        }
        _componentList.Clear();

        for (int i=0; i < _config.RewardList.Count; i++)
        {
            var item = _config.RewardList[i];
            var count = _config.CountList[i];

            var itemData = ConfigManager.inst.DB_Items.GetItem(item);

            var component = _pool.AddChild(_grid.gameObject).GetComponent<IAPStoreContentRenderer>();
            component.SetData(itemData, (int)count);
            component.gameObject.SetActive(true);

            _componentList.Add(component);
        }
        // Reposition lays out the new items, then the scroll view is reset to its start for the
        // new content.
        _grid.Reposition();
        _scrollView.ResetPosition();

        // LoadImage
        var texPath = "Texture/IAP/" + _config.Icon;
        BuilderFactory.Instance.HandyBuild(_texPackage, texPath);

        // No purchase record counts as zero purchases. Example: LimitCount 3 with 1 purchase
        // leaves 2, shown in green; at 0 the label turns red.
        var buyTime = _data != null ? _data.BuyTimes : 0;
        var remainDuying = _config.LimitCount - buyTime;
        _labelRemainTimes.text = Utils.XLAT("vip_level_bundle_purchase_attempt", "0", remainDuying);
        _labelRemainTimes.color = remainDuying > 0 ? ColorConstant.Green : ColorConstant.Red;

        // Three states: an unlocked package with purchases left shows Buy and the price; an
        // unlocked, used-up package shows the sold-out label; a package above the player's VIP
        // level shows the lock, the go-to button and the unlock level.
        if (PlayerData.inst.hostPlayer.VIPLevel >= _config.Level)
        {
            Utils.SetActive(_goLock, false);

            if (remainDuying > 0)
            {
                Utils.SetActive(_buttonBuy.gameObject, true);
                Utils.SetActive(_buttonGoTo.gameObject, false);
                Utils.SetActive(_labelNoTip.gameObject, false);
                Utils.SetActive(_labelVIPTip.gameObject, false);

                string productID = ConfigManager.inst.DB_IAPPlatform_New.GetProductID(_config.PayID);
                _labelPrice.text = PaymentManager.Instance.GetFormattedPrice(productID, _config.PayID);
            }
            else
            {
                Utils.SetActive(_buttonBuy.gameObject, false);
                Utils.SetActive(_buttonGoTo.gameObject, false);
                Utils.SetActive(_labelNoTip.gameObject, true);
                Utils.SetActive(_labelVIPTip.gameObject, false);

                // 已售罄
                _labelNoTip.text = Utils.XLAT("id_sold_out");
            }
        }
        else
        {
            Utils.SetActive(_goLock, true);
            Utils.SetActive(_buttonBuy.gameObject, false);
            Utils.SetActive(_buttonGoTo.gameObject, true);
            Utils.SetActive(_labelNoTip.gameObject, false);
            Utils.SetActive(_labelVIPTip.gameObject, true);

            // 需升级VIP至
            _labelVIPTip.text = Utils.XLAT("vip_level_bundle_unlock", "0", _config.Level);
        }

        // Arrows hide at the ends of the list, matching the clamps in OnPrevClicked and
        // OnNextClicked.
        Utils.SetActive(_goPrev, _index > 0);
        Utils.SetActive(_goNext, _index < _configList.Count - 1);
    }
    #endregion
}
