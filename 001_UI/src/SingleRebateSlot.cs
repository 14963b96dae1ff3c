/*
 * Displays one rebate entry in a list: its reward grid, remaining count, price tip and one of two
 * buttons. SetData binds an ActivityConfigData, subscribes to changes in the player's rebate
 * record and draws everything, while ClearData unsubscribes and clears the grid. A record change
 * redraws only the counts and buttons. A claim click is passed to the owner through
 * OnClaimClicked.
 */
using System;
using DB;
using UnityEngine;

public class SingleRebateSlot : TemplateBaseUI
{
    [SerializeField] private UIGrid _grid;
    [SerializeField] private GameObject _itemPrefab;
    [SerializeField] private UILabel _labelTips;
    [SerializeField] private UILabel _labelLeftTimes;
    [SerializeField] private UILabel _labelButtonAvailableTimes;
    [SerializeField] private UIButton _buttonGoto;
    [SerializeField] private UIButton _buttonClaim;

    private TemplateAutoGenerator _autoGenerator;
    private SingleRebateManager.ActivityConfigData _configData;

    /// <summary>
    /// Set by the owner, which receives this slot's index and its bound data.
    /// </summary>
    public Action<int, object> OnClaimClicked;

    #region override
    /// <summary>
    /// Each SetData call adds one subscription and only ClearData removes one, so the two calls
    /// must alternate for the slot to get a single update per record change.
    /// </summary>
    public override void SetData(int index, object data)
    {
        base.SetData(index, data);
        _configData  = data as SingleRebateManager.ActivityConfigData;
        AddEventHandler();
        UpdateUI();
    }

    public override void ClearData()
    {
        base.ClearData();
        RemoveEventHandler();
        ClearRewardData();
    }

    private void AddEventHandler()
    {
        DBManager.inst.DB_IapSingleRebate.onDataChanged += OnSingleRebateDataChanged;
    }

    private void RemoveEventHandler()
    {
        DBManager.inst.DB_IapSingleRebate.onDataChanged -= OnSingleRebateDataChanged;
    }

    /// <summary>
    /// The record passed in is ignored; the counts are read again through the entry's properties.
    /// </summary>
    private void OnSingleRebateDataChanged(IapSingleRebateData data)
    {
        UpdateStatus();
    }

    private void ClearRewardData()
    {
        if (null != _autoGenerator)
        {
            _autoGenerator.Clear();
        }
    }
    #endregion
    
    #region UI

    private void UpdateUI()
    {
        if (null == _configData)
        {
            return;
        }
        ClearRewardData();
        // A new generator is built on every draw after the old one is cleared, so rewards are
        // never shown twice.
        _autoGenerator = new TemplateAutoGenerator(null, _grid, _itemPrefab, null);
        _autoGenerator.Set(_configData.RewardList);
        UpdateStatus();
    }

   private void UpdateStatus()
   {
       if (null == _configData)
       {
           return;
       }

       var totalLeftTimes = _configData.LeftTimes;
       
       _labelLeftTimes.text =
           Utils.XLAT("event_top_up_remaining", new object[]
           {
               "0", totalLeftTimes,
               "1", _configData.TotalTimes
           });
       
       // Both buttons are hidden first, then exactly one is shown. That is an enabled claim button
       // with the claimable count, a disabled "claimed" button when nothing is claimable and no
       // times are left, or otherwise the go-to button. For example, a total of 3 with all 3
       // received and none claimable shows the disabled button.
       NGUITools.SetActive(_buttonClaim.gameObject, false);
       NGUITools.SetActive(_buttonGoto.gameObject, false);
       if (_configData.CurCanClaimTimes > 0)
       {
           NGUITools.SetActive(_buttonClaim.gameObject, true);
           _buttonClaim.isEnabled = true;
           _labelButtonAvailableTimes.text = Utils.XLAT("event_top_up_claim_amount_button",
               new object[]
               {
                   "0", _configData.CurCanClaimTimes
               });
       }
       else
       {
           if (totalLeftTimes <= 0)
           {
               NGUITools.SetActive(_buttonClaim.gameObject, true);
               _buttonClaim.isEnabled = false;
               _labelButtonAvailableTimes.text = Utils.XLAT("event_top_up_claimed_button");
           }
           else
           {
               NGUITools.SetActive(_buttonGoto.gameObject, true);
           }
       }
       
       _labelTips.text = Utils.XLAT("event_top_up_can_claim", 
           new object[]
           {
               "0", _configData.CurFormattedPrice
           });
   }

   /// <summary>
   /// Rebuilds the reward grid as well as the status.
   /// </summary>
   public void RefreshUI()
   {
       UpdateUI();
   }

   #endregion

    #region event

    public void OnGotoClick()
    {
        if (null == _configData)
        {
            return;
        }
        // If there is no recommended package for the pay id, the store opens with an empty group
        // id.
        var package = IAPStorePackagePayload.Instance.GetRecommondedPackageByPayId(_configData.PayId);
        Utils.ShowIAPStore(new IAPStoreDialog.Parameter()
        {
            groupId = null != package ? package.group.internalId.ToString() : string.Empty, 
            enterSource = $"SingleRebate_{_configData.CurFormattedPrice}",
            sortByGroupId = true
        });
    }

    public void OnClaimClick()
    {
        if (null != OnClaimClicked)
        {
            OnClaimClicked(Index, Data);
        }
    }
    #endregion
}
