/*
 * Renders one season ticket challenge row and handles its two buttons. SetData works out the shown
 * exp and the progress text, and uses the quest status to pick the go-to button, claim button or
 * collected label. A missing quest record is treated as zero progress and not complete. The go-to
 * button navigates according to the category ID. The claim button hands the row's data back to the
 * callback given by the category view.
 */
using UnityEngine;
using DB;

public class SeasonTicketChallengeItem : MonoBehaviour {
    public UILabel expLabel;
    public UILabel descLabel;
    public UILabel resultLabel;
    public UILabel collectedLabel;
    public UIButton gotoBtn;
    public UIButton getBtn;
    public Transform flyStartTrans;

    private HonorPassChallengeCategoryInfo _categoryInfo;
    private HonorPassChallengeInfo _challengeInfo;
    private UserSeasonTicketQuestData _questData;
    private System.Action<HonorPassChallengeInfo, UserSeasonTicketQuestData, Transform> _onClickGetBtn;

    public void SetData(HonorPassChallengeCategoryInfo categoryInfo, UserSeasonTicketData userSeasonTicketData, HonorPassChallengeInfo challengeInfo, UserSeasonTicketQuestData questData, System.Action<HonorPassChallengeInfo, UserSeasonTicketQuestData, Transform> onClickGetBtn) {
        _categoryInfo = categoryInfo;
        _challengeInfo = challengeInfo;
        _questData = questData;
        _onClickGetBtn = onClickGetBtn;

        // Base exp is scaled by the current group's rate and floored. For example, 101 at rate 1.5
        // shows 151.
        var exp = Mathf.FloorToInt((float)(challengeInfo.exp * userSeasonTicketData.GetCurSeasonGroupExpRate()));
        expLabel.text = exp.ToString();
        descLabel.text = challengeInfo.Desc;
        var progress = questData == null ? 0 : questData.progress;
        UserSeasonTicketQuestData.Statue status = questData == null ? UserSeasonTicketQuestData.Statue.Not_Complete : questData.status;
        // Raw progress goes through GetRealProgress before display, and the [00FF00]...[-] markup
        // colours the current value green.
        progress = challengeInfo.GetRealProgress(progress);
        resultLabel.text = string.Format("[00FF00]{0}[-]/{1}", progress, challengeInfo.FormulaNum);
        // At most one of these three shows for a given status. Go-to needs Not_Complete and a
        // category whose ShowGoto allows it, claim needs Complete, and collected needs Reward.
        NGUITools.SetActive(gotoBtn.gameObject, UserSeasonTicketQuestData.Statue.Not_Complete == status && categoryInfo.ShowGoto());
        NGUITools.SetActive(getBtn.gameObject, UserSeasonTicketQuestData.Statue.Complete == status);
        NGUITools.SetActive(collectedLabel.gameObject, UserSeasonTicketQuestData.Statue.Reward == status);
    }

    public void OnClickGotoBtn() {
        // Categories listed here without a call, and any ID not listed, leave the click with no
        // effect.
        switch(_categoryInfo.ID) {
            case "alliance_donate":
                GoToManager.Instance.GoToGeneric("AllianceBtn");
                break;
            case "alliance_help":
                GoToManager.Instance.GoToBuilding("embassy");
                break;
            case "npc_store":
                GoToManager.Instance.GoToGeneric("blackMarket");
                break;
            case "gather_resource":
            case "use_lord_spirit":
            case "use_dk_stamina":
            case "train_troops":
            case "use_speedups":
            case "help_sacrifice":
                break;
            case "magic_tower_gather":
                GoToManager.Instance.GoToGeneric("merlin_tower");
                break;
            case "collect_timer_chest":
            case "demon_invade":
            case "alliance_boss":
            case "abyss":
            case "kingdom_boss":
            case "fallen_knight":
                break;
            case "magic_ladder":
                GoToManager.Instance.GoToGeneric("MagicLadder_Hint");
                break;
            case "alliance_warfare":
            case "alliance_1v1":
                break;
        }
    }

    public void OnClickGetBtn() {
        if(this._onClickGetBtn != null) {
            // flyStartTrans is passed along, so the handler gets this row's own transform.
            this._onClickGetBtn(_challengeInfo, _questData, flyStartTrans);
        }
    }
}
