/*
 * Dialog for the golden box score ranking with two tabs: tab 0 for the player's own kingdom and
 * tab 1 for all kingdoms. Selecting a tab clears the list and sends the matching rank request
 * through GoldBoxManager. Both response events go to OnResponseRank, which stores the list, sizes
 * the component list and updates the player's own rank, score and anonymous marker. The anonymous
 * toggle sends a request for the current tab and refreshes the ranking in its callback. OnShow
 * wires these handlers and selects tab 0, and OnHide removes them.
 */
using System.Collections.Generic;
using UnityEngine;
using UI;
public class GoldBoxScoreRankDialog : Dialog
{
    [SerializeField]
    private UIButtonBar _buttonBar;
    [SerializeField]
    private UIComponentList _rankComponentList;
    [SerializeField]
    private UILabel _labelMyRank;
    [SerializeField]
    private UILabel _labelMyScore;
    [SerializeField]
    private GameObject _goAnonymous;
    [SerializeField]
    private UILabel _tipsLabel;

    /// <summary>
    /// Last ranking received; SetRank reads rows from it by index, so it has to be set before the
    /// list is sized.
    /// </summary>
    private List<GoldBoxScoreRankData> _rankList;

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        // SetRank is registered before any data arrives and is called per visible row once SetData
        // gives a count.
        _rankComponentList.Initialize(SetRank);
        _buttonBar.OnSelectedHandler = OnButtonBarSelected;
        // The same handler serves both tabs, and the list shows whichever response arrives last.
        GoldBoxManager.Instance.OnResponseSelfKingdomRank += OnResponseRank;
        GoldBoxManager.Instance.OnResponseAllKingdomRank += OnResponseRank;
        // Set after the handlers are wired so the first selection sends a request whose response
        // is received.
        _buttonBar.SelectedIndex = 0;


        UpdateTipsLabel();

    }

    public override void OnHide(UIControler.UIParameter orgParam = null)
    {
        base.OnHide(orgParam);
        GoldBoxManager.Instance.OnResponseSelfKingdomRank -= OnResponseRank;
        GoldBoxManager.Instance.OnResponseAllKingdomRank -= OnResponseRank;
        _buttonBar.OnSelectedHandler = null;
        _rankComponentList.Dispose();

    }

    #region Main
    private void OnButtonBarSelected(int index)
    {
        if (index == 0)
        {
            UpdateSelfKingdom();
        }
        else
        {
            UpdateAllKingdom();
        }
    }

    private void UpdateTipsLabel()
    {
        GameConfigInfo gameConfigInfo = ConfigManager.inst.DB_GameConfig.GetData("golden_box_server_rank_score_req");
        // Uses the raw config string as the requirement value and an empty string when the config
        // entry is missing.
        string fullName = gameConfigInfo != null ? gameConfigInfo.ValueString : string.Empty;
        _tipsLabel.text = Utils.XLAT("event_gold_chest_end_reward_criteria", 0, fullName);
    }

    public void OnAnonymousClicked()
    {
        // Turning anonymity on for the current tab first asks for confirmation; turning it off
        // sends the request at once.
        if (_buttonBar.SelectedIndex == 0)
        {
            DB.GoldBoxData goldBoxData = DB.DBManager.inst.DB_GoldBox.GetMyGoldBoxData();
            if (!goldBoxData.hideSelfKingdomRank)
            {
                Utils.MessageBoxWith2Buttons(
                    null,
                    "event_gold_chest_hide_popup",
                    null, null,
                    () =>
                    {
                        SendRequestSetAnonymousSelfKingdom();
                    },
                    null, MessageBoxWith2Buttons.Style.BlueRed);
            }
            else
            {
                SendRequestSetAnonymousSelfKingdom();
            }
        }
        else
        {
            DB.GoldBoxData goldBoxData = DB.DBManager.inst.DB_GoldBox.GetMyGoldBoxData();
            if (!goldBoxData.hideAllKingdomRank)
            {

                Utils.MessageBoxWith2Buttons(
                    null,
                    "event_gold_chest_hide_popup",
                    null, null,
                    () =>
                    {
                        SendRequestSetAnonymousAllKingdom();
                    },
                    null, MessageBoxWith2Buttons.Style.BlueRed);
            }
            else
            {
                SendRequestSetAnonymousAllKingdom();
            }
        }
    }

    private void SendRequestSetAnonymousSelfKingdom()
    {
        GoldBoxManager.Instance.SendRequestSetAnonymousSelfKingdom(() =>
        {
            // Runs after the server answers: the marker and toast follow the stored hide flag,
            // then the own-kingdom ranking is requested again so names refresh.
            DB.GoldBoxData goldBoxData = DB.DBManager.inst.DB_GoldBox.GetMyGoldBoxData();
            Utils.SetActive(_goAnonymous, goldBoxData.hideSelfKingdomRank);
            if (goldBoxData.hideSelfKingdomRank)
            {
                UIManager.inst.toast.Show(Utils.XLAT("event_gold_chest_hide_info_on"));
            }
            else
            {
                UIManager.inst.toast.Show(Utils.XLAT("event_gold_chest_hide_info_off"));
            }
            UpdateSelfKingdom();
        });
    }

    private void SendRequestSetAnonymousAllKingdom()
    {
        GoldBoxManager.Instance.SendRequestSetAnonymousAllKingdom(() =>
        {
            // Same as the own-kingdom path but for the all-kingdoms flag and ranking.
            DB.GoldBoxData goldBoxData = DB.DBManager.inst.DB_GoldBox.GetMyGoldBoxData();
            Utils.SetActive(_goAnonymous, goldBoxData.hideAllKingdomRank);
            if (goldBoxData.hideAllKingdomRank)
            {
                UIManager.inst.toast.Show(Utils.XLAT("event_gold_chest_hide_info_on"));
            }
            else
            {
                UIManager.inst.toast.Show(Utils.XLAT("event_gold_chest_hide_info_off"));
            }

            UpdateAllKingdom();
        });
    }

    private void UpdateSelfKingdom()
    {
        // The list is cleared at once so rows of the previous tab are not shown while the request
        // is pending.
        _rankComponentList.Clear();
        GoldBoxManager.Instance.SendRequestSelfKingdomRank();
    }

    private void UpdateAllKingdom()
    {
        _rankComponentList.Clear();
        GoldBoxManager.Instance.SendRequestAllKingdomRank();
    }




    private void OnResponseRank(List<GoldBoxScoreRankData> rankList)
    {
        _rankList = rankList;
        _rankComponentList.SetData(rankList.Count);
        UpdateSelfInfo();
    }

    private void SetRank(int index, GameObject go)
    {
        var rankComponent = go.GetComponent<GoldBoxScoreRankComponent>();
        var rank = _rankList[index];
        rankComponent.SetData(index, rank);
    }

    private void UpdateSelfInfo()
    {
        // Finds the player by uid with a linear search; the rank is the position plus one, so the
        // first row is rank 1.
        GoldBoxScoreRankData rankData = null;
        int rank = -1;
        for (int i = 0; i < _rankList.Count; ++i)
        {
            var data = _rankList[i];
            if (data.Uid == PlayerData.inst.uid)
            {
                rankData = data;
                rank = i + 1;
                break;
            }
        }
        DB.GoldBoxData goldBoxData = DB.DBManager.inst.DB_GoldBox.GetMyGoldBoxData();
        if (rankData != null)
        {
            _labelMyRank.text = Utils.XLAT("event_gold_chest_my_rank", "0", rank.ToString());
            _labelMyScore.text = Utils.XLAT("event_my_points_variable", "0", rankData.Score.ToString());
        }
        else
        {
            // When the player is not in the list, the rank shows the "no rank" text and the score
            // falls back to the stored gold box score, or "--" without gold box data.
            _labelMyRank.text = Utils.XLAT("event_gold_chest_my_rank", "0", Utils.XLAT("event_gold_chest_kingdom_no_rank"));
            if (goldBoxData != null)
            {
                _labelMyScore.text = Utils.XLAT("event_my_points_variable", "0", goldBoxData.score.ToString());
            }
            else
            {
                _labelMyScore.text = Utils.XLAT("event_my_points_variable", "0", "--");
            }

        }

        // The marker follows the hide flag of the selected tab and stays hidden without gold box
        // data.
        bool hide = goldBoxData != null && (_buttonBar.SelectedIndex == 0 ? goldBoxData.hideSelfKingdomRank : goldBoxData.hideAllKingdomRank);
        Utils.SetActive(_goAnonymous, hide);
    }

    #endregion
}
