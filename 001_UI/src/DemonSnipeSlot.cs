/*
 * A row of the quest list built by TemplateAutoGenerator. SetData stores the quest config, builds
 * the reward strip, and shows progress together with a claim or go-to button. While bound, the row
 * listens for changes to the player's demon-snipe data and refreshes its progress and button;
 * ClearData removes that listener and the reward rows. Claim clicks go to the owner through
 * OnClaimClicked, and go-to clicks close the UI and follow the quest's HUD link.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DB;
using UI;

public class DemonSnipeSlot : TemplateBaseUI
{
    [SerializeField]
    private UIScrollView _scrollView;
    [SerializeField]
    private UIGrid _grid;
    [SerializeField]
    private GameObject _itemPrefab;
    [SerializeField]
    private UILabel _labelStage;
    [SerializeField]
    private UILabel _labelProgress;
    [SerializeField]
    private UILabel _labelButtonText;
    [SerializeField]
    private UIButton _buttonClaim;
    [SerializeField]
    private UIButton _buttonGoto;

    private TemplateAutoGenerator _autoGenerator;
    private EventMonsterQuestMainInfo _mainInfo;

    /// <summary>
    /// Called with this row's index and quest config. DemonSnipeDlg registers a handler under this
    /// name, and a click with no handler attached does nothing.
    /// </summary>
    public Action<int, object> OnClaimClicked;

    public override void SetData(int index, object data)
    {
        base.SetData(index, data);
        _mainInfo = data as EventMonsterQuestMainInfo;
        // Hides the reward template object so only the generated copies show.
        NGUITools.SetActive(_itemPrefab, false);
        // Paired with RemoveEventHandler in ClearData; binding a row again without ClearData would
        // subscribe the handler twice.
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
    
    private void ClearRewardData()
    {
        if (_autoGenerator != null)
        {
            _autoGenerator.Clear();
        }
    }

    private void AddEventHandler()
    {
        DBManager.inst.DB_DemonSnipe.onDataChanged += OnDemonSnipeDataChanged;
    }

    private void RemoveEventHandler()
    {
        DBManager.inst.DB_DemonSnipe.onDataChanged -= OnDemonSnipeDataChanged;
    }

    /// <summary>
    /// Refreshes on every record change, not only changes to this row's quest, because the argument
    /// is not checked.
    /// </summary>
    private void OnDemonSnipeDataChanged(DB.DemonSnipeData data)
    {
        UpdateMainUI();
    }

    private List<KeyValuePair<long, long>> ParseReward2ValuePair(List<Reward.RewardsValuePair> list)
    {
        List<KeyValuePair<long, long>> result = new List<KeyValuePair<long, long>>();
        if (list != null)
        {
            foreach (Reward.RewardsValuePair item in list)
            {
                result.Add(new KeyValuePair<long, long>(item.internalID, item.value));
            }
        }

        return result;
    }

    private void UpdateUI()
    {
        if (_mainInfo == null)
        {
            return;
        }

        // The previous generator is cleared first so a reused row does not keep its earlier
        // quest's rewards; when Rewards is null the new generator stays empty.
        ClearRewardData();

        _autoGenerator = new TemplateAutoGenerator(_scrollView, _grid, _itemPrefab, null);

        if (_mainInfo.Rewards != null)
        {
            _autoGenerator.Set(ParseReward2ValuePair(_mainInfo.Rewards.GetRewards()));
        }
    }

    private void UpdateMainUI()
    {
        if (_mainInfo == null)
        {
            return;
        }

        long value = DemonSnipeManager.Instance.GetProgressValueByQuestId(_mainInfo.internalId);
        long status = DemonSnipeManager.Instance.GetStatusByQuestId(_mainInfo.internalId);
        // The description key gets the target value as parameter 0. The progress line shows
        // current over target: progress 3 with value 5 fills parameters 0 and 1 with 3 and 5.
        _labelStage.text = Utils.XLAT(_mainInfo.description, "0", _mainInfo.value);
        _labelProgress.text = Utils.XLAT("event_demon_snipe_progress", "0", value, "1", _mainInfo.value);

        // Both buttons are hidden first so each branch below shows exactly one.
        NGUITools.SetActive(_buttonClaim.gameObject, false);
        NGUITools.SetActive(_buttonGoto.gameObject, false);

        // Status 2 shows a greyed claim button with claimed text and status 1 enables it. Any
        // other status, including 0 for no record, shows the go-to button instead.
        if (status == 2)
        {
            _labelButtonText.text = Utils.XLAT("id_claimed");
            _buttonClaim.isEnabled = false;
            NGUITools.SetActive(_buttonClaim.gameObject, true);
        }
        else if (status == 1)
        {
            _labelButtonText.text = Utils.XLAT("event_demon_snipe_claim_button");
            _buttonClaim.isEnabled = true;
            NGUITools.SetActive(_buttonClaim.gameObject, true);
        }
        else
        {
            _labelButtonText.text = Utils.XLAT("event_demon_snipe_claim_button");
            _buttonClaim.isEnabled = false;
            NGUITools.SetActive(_buttonGoto.gameObject, true);
        }
    }

    public void OnClaimClick()
    {
        if (OnClaimClicked != null)
        {
            OnClaimClicked(Index, _mainInfo);
        }
    }

    public void OnGotoClick()
    {
        // The UI closes before the link is followed; if gotoId has no HUD link entry, the click
        // only closes the UI.
        UIManager.inst.CloseAllPopup();
        UIManager.inst.CloseDlg();
        QuestLinkHUDInfo info = ConfigManager.inst.DB_QuestLinkHud.GetQuestLinkHudInfo(_mainInfo.gotoId);
        if (info != null)
        {
            LinkerHub.Instance.Distribute(info.Param);
        }
    }
}
