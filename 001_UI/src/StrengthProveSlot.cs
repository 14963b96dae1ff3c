/*
 * Shows one stage row of the strength-prove activity: its target, the player's progress toward it,
 * a claim button, and a small scrolling list of the stage's rewards. SetData stores the stage
 * record, subscribes to changes in the prove data, builds the reward list, and sets the labels and
 * button. Later data changes refresh only the labels and button. A click on the claim button hands
 * this row's index and stage record to OnClaimClicked.
 */
using System.Collections.Generic;
using UnityEngine;
using DB;

public class StrengthProveSlot : TemplateBaseUI
{
    [SerializeField] private UIScrollView _scrollView = null;
    [SerializeField] private UIGrid _grid = null;
    [SerializeField] private GameObject _itemPrefab = null;

    [SerializeField] private UILabel _labelStage = null;
    [SerializeField] private UILabel _labelProgress = null;
    [SerializeField] private UILabel _labelButtonText = null;
    [SerializeField] private UIButton _buttonClaim = null;

    private TemplateAutoGenerator _autoGenerator = null;

    private PowerActivityParticularInfo _proveInfo = null;

    public System.Action<int, object> OnClaimClicked;
    
    #region Override

	public override void SetData(int index, object data)
	{
		base.SetData(index, data);
        _proveInfo = data as PowerActivityParticularInfo;
        // Every SetData adds a handler and only ClearData removes it, so SetData is paired with
        // ClearData before the row is reused; otherwise the handler runs more than once per
        // change.
        AddEventHandler();
		UpdateUI();
        UpdateMainUI();
	}

	public override void ClearData()
	{
		base.ClearData();
        RemoveEventHandler();
        ClearRewardData();
	}

    #endregion

    #region Private

    private void ClearRewardData()
    {
        if (_autoGenerator != null)
        {
            _autoGenerator.Clear();
        }
    }

    private void AddEventHandler()
    {
        DBManager.inst.DB_StrengthProve.onDataChanged += OnStrengthProveDataChanged;
    }

    private void RemoveEventHandler()
    {
        DBManager.inst.DB_StrengthProve.onDataChanged -= OnStrengthProveDataChanged;
    }

    /// <summary>
    /// Only the progress and button state are refreshed, because the reward list depends on the
    /// config record alone.
    /// </summary>
    private void OnStrengthProveDataChanged(StrengthProveData data)
    {
        UpdateMainUI();
    }

    /// <summary>
    /// A null list gives an empty result; each reward becomes its internal id paired with its value
    /// cast to long.
    /// </summary>
    private List<KeyValuePair<long, long>> ParseReward2ValuePair(List<Reward.RewardsValuePair> list)
    {
        List<KeyValuePair<long, long>> ret = new List<KeyValuePair<long, long>>();
        if(list != null)
        {
            foreach (var info in list)
            {
                ret.Add(new KeyValuePair<long, long>(info.internalID, (long)info.value));
            }
        }
        return ret;
    }

    private void UpdateUI()
    {
        if (_proveInfo == null)
        {
            return;
        }

        // The old reward items are cleared before the generator is replaced.
        ClearRewardData();
        _autoGenerator = new TemplateAutoGenerator(
            _scrollView, 
            _grid, 
            _itemPrefab);
        if(_proveInfo.Rewards != null)
        {
            _autoGenerator.Set(ParseReward2ValuePair(_proveInfo.Rewards.GetRewards()));
        }
    }

    private void UpdateMainUI()
    {
        if (_proveInfo == null)
        {
            return;
        }

        // The stage description is used as a translation key, with the target value as parameter
        // 0.
        _labelStage.text = Utils.XLAT(_proveInfo.description, "0", _proveInfo.value);

        _labelProgress.text = Utils.XLAT("event_prove_strength_progress",
            "0", StrengthProveManager.Instance.CurProgressValue,
            "1", _proveInfo.value);

        // A claimed stage disables the button and shows the claimed text, returning before the
        // progress check.
        bool claimed = StrengthProveManager.Instance.IsStageRewardClaim(_proveInfo.stage);
        if (claimed)
        {
            _labelButtonText.text = Utils.XLAT("event_prove_strength_claimed_button");
            _buttonClaim.isEnabled = false;
            _labelProgress.color = ColorConstant.Green;
            return;
        }

        // With progress 1200 and a target of 1000 the button is enabled and green; with progress
        // 800 it is disabled and red.
        if (StrengthProveManager.Instance.CurProgressValue >= _proveInfo.value)
        {
            _labelButtonText.text = Utils.XLAT("event_prove_strength_claim_button");
            _buttonClaim.isEnabled = true;
            _labelProgress.color = ColorConstant.Green;
        }
        else
        {
            _labelButtonText.text = Utils.XLAT("event_prove_strength_claim_button");
            _buttonClaim.isEnabled = false;
            _labelProgress.color = ColorConstant.Red;
        }
    }

    #endregion

    #region Event

    public void OnClaimClick()
    {
        if(OnClaimClicked != null)
        {
            // The record itself is passed, so the receiver can read the stage number from it.
            OnClaimClicked(Index, _proveInfo);
        }
    }

    #endregion
}
