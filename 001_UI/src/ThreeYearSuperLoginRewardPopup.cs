/*
 * Shows one day's anniversary login reward: a status label, the reward items with their amounts,
 * and a claim button that is enabled only while the day can be claimed. The opener passes the day
 * config and a callback in Parameter. A successful claim calls back with the day number, plays a
 * collection animation and sound, closes the popup and records a trace. Item renderers come from a
 * GameObjectPool under the table and are tracked in _itemDict, so ClearData can return them on
 * refresh and on hide. PushClaimRewardBI builds a JSON analytics payload for the claim event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UI;
using UnityEngine;

public class ThreeYearSuperLoginRewardPopup : Popup
{
    [SerializeField]
    private UIButton _receiveGiftButton;
    [SerializeField]
    private UILabel _labelStatus;
    [SerializeField]
    private ItemIconRenderer _giftItemIcon;
    [SerializeField]
    private UILabel _giftGreetings;
    [SerializeField]
    private UIScrollView _scrollView;
    [SerializeField]
    private UITable _table;
    [SerializeField]
    private GameObject _itemPrefab;
    [SerializeField]
    private GameObject _itemRoot;
    [SerializeField]
    public UILabel _title;
    private SuperLoginMainInfo _mainInfo;
    private Action<int> _giftReceived;
    /// <summary>
    /// Keys are consecutive display indexes starting at 0, counting only rewards whose key parsed
    /// to a positive item ID.
    /// </summary>
    private Dictionary<int, ItemIconRenderer> _itemDict = new Dictionary<int, ItemIconRenderer>();
    private GameObjectPool _itemPool = new GameObjectPool();


    #region override
    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);

        // The prefab template itself stays hidden; only the copies the pool creates are shown.
        _itemPrefab.SetActive(false);
        Parameter param = orgParam as Parameter;
        if(param != null)
        {
            _mainInfo = param.mainInfo;
            _giftReceived = param.onGiftReceived;
        }
        // Must run before UpdateUI, which draws renderers from this pool.
        _itemPool.Initialize(_itemPrefab, _itemRoot);
        UpdateUI();
    }

    public override void OnHide(UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);

        // Hands every shown renderer back to the pool when the popup hides.
        ClearData();
    }
    #endregion

    #region for BI data

    public class BIStep
    {
        public string value;
        public string key = string.Empty;
    }

    public class BIDataFormat
    {
        public BIStep d_c1;
        public BIStep d_c2;
        public BIStep d_c3;
    }

    void PushClaimRewardBI()
    {
        var claimedGift = new BIStep();
        // The value is the server timestamp at claim time. Only d_c1 is filled; d_c2 and d_c3 stay
        // null in the serialized object.
        claimedGift.value = NetServerTime.inst.ServerTimestamp.ToString();
        claimedGift.key = "claim_ann_3_signup_reward";
        var allBiJson = Utils.Object2Json(new BIDataFormat()
        {
            d_c1 = claimedGift
        });
        NetWorkDetector.Instance.PushBI("anniversary_3_signup_claim_reward", allBiJson);
    }

    #endregion

    #region button handler
    public void OnCloseBtnPressed()
    {
        UIManager.inst.ClosePopup(ID, null);
    }

    public void OnClaimBtnPressed()
    {
        if(_mainInfo == null)
        {
            return;
        }

        // On success, the opener's callback and the effect run before closing. ClearData touches
        // only the renderers, so _mainInfo is still readable for the trace that follows.
        SuperLoginPayload.Instance.ReceiveDailyReward(_mainInfo.day, SuperLoginPayload.Instance.AnniversaryGroupType, (ret, datd) =>
        {
            if (ret)
            {
                if (_giftReceived != null)
                {
                    _giftReceived(_mainInfo.day);
                }
                ShowGiftReceivedEffect();
                OnCloseBtnPressed();

                Hashtable paramHashTable = new Hashtable();
                paramHashTable.Add("day", _mainInfo.day);
                paramHashTable.Add("group_id", SuperLoginPayload.Instance.AnniversaryGroupType);
                OperationTrace.TraceRank(ClickArea.Ann2SignUpRewardPicked, paramHashTable);
            }
        });
    }
    #endregion

    private void ShowGiftReceivedEffect()
    {
        if (_mainInfo == null || _mainInfo.Rewards == null)
        {
            return;
        }

        // Empties the animator so that only this day's rewards are collected.
        RewardsCollectionAnimator.Instance.Clear();
        if (_mainInfo.Rewards != null && _mainInfo.Rewards.rewards != null)
        {
            foreach (var pair in _mainInfo.Rewards.rewards)
            {
                long itemID = 0;
                // A key that is not numeric leaves itemID at 0, and that reward is skipped.
                Int64.TryParse(pair.Key, out itemID);
                if (itemID > 0)
                {
                    var rewardItem = new Item2RewardInfo.Data();
                    rewardItem.itemid = itemID;
                    rewardItem.count = pair.Value;
                    RewardsCollectionAnimator.Instance.items2.Add(rewardItem);
                }
            }
        }

        RewardsCollectionAnimator.Instance.CollectItems2();
        // Plays once after the collection animation is started.
        AudioManager.Instance.PlaySound("sfx_celebration_3_year_got_gift", false);
    }

    private void UpdateUI()
    {
        // The title is set even when no day config was passed.
        _title.text = Utils.XLAT("event_3_year_celebration_popup_gift");
        
        if (_mainInfo == null)
        {
            return;
                }

        switch (_mainInfo.RewardState)
        {
            case SuperLoginPayload.DailyRewardState.HAS_GOT:
                _labelStatus.text = Utils.XLAT("id_uppercase_claimed");
                break;
            case SuperLoginPayload.DailyRewardState.EXPIRED:
                _labelStatus.text = Utils.XLAT("id_uppercase_expired");
                break;
            default:
                _labelStatus.text = Utils.XLAT("id_uppercase_claim");
                break;
        }

        // The status label reads claim for every state except claimed and expired, but the button
        // is enabled only in CAN_GET.
        _receiveGiftButton.isEnabled = (_mainInfo.RewardState == SuperLoginPayload.DailyRewardState.CAN_GET);

        _giftGreetings.text = _mainInfo.Description;
        // Old renderers are returned before new ones are built, so repeated refreshes do not stack
        // duplicates.
        ClearData();

        if (_mainInfo.Rewards != null && _mainInfo.Rewards.rewards != null)
        {
            int index = 0;
            foreach (var kv in _mainInfo.Rewards.rewards)
            {
                long itemId = 0;
                Int64.TryParse(kv.Key, out itemId);
                if (itemId > 0)
                {
                    var itemRenderer = CreateItemRenderer(itemId, kv.Value);
                    _itemDict.Add(index++, itemRenderer);
                }
            }
        }

        Reposition();
    }

    private void ClearData()
    {
        foreach (var kv in _itemDict)
        {
            GameObject go = kv.Value.gameObject;
            // Deactivated before release, so a pooled object stays hidden until CreateItemRenderer
            // reactivates it.
            go.SetActive(false);
            _itemPool.Release(go);
            }
        _itemDict.Clear();

        _itemPool.Clear();
        }

    private void Reposition ()
    {
        // Forces the table to lay out the newly activated children right away.
        _table.repositionNow = true;
        _table.Reposition ();
        }

    private ItemIconRenderer CreateItemRenderer(long itemId, int itemCount)
    {
        var go = _itemPool.AddChild(_table.gameObject);
        go.SetActive(true);
        var itemRenderer = go.GetComponent<ItemIconRenderer>();

        itemRenderer.SetData(itemId, string.Empty, true);

        //amount
        UnityEngine.Transform trans = go.transform.FindChild ("AmountValue");
        // If the pooled object has no AmountValue child, or that child has no label, no amount is
        // shown and no error is raised.
        if(trans)
        {
            var label = trans.GetComponent<UILabel>();
            if(label)
            {
                label.text = itemCount.ToString();
            }
        }
        return itemRenderer;
        }

    public class Parameter : Popup.PopupParameter
    {
        public SuperLoginMainInfo mainInfo;
        public Action<int> onGiftReceived;
    }
}
