/*
 * Shows one challenge category as a collapsible row. SetData fills the header (name, icon, red
 * point, claimed progress) from config and the season ticket manager, then calls UpdateGrid, which
 * draws the challenge items only while the row is expanded. Challenges and quest records arrive as
 * two parallel lists matched by index. They are paired and sorted, then handed to pooled
 * SeasonTicketChallengeItem instances together with the claim callback. Clicking the header
 * toggles the row and repositions the parent table, because the row's height changes.
 */
using System.Collections.Generic;
using UnityEngine;
using DB;

public class SeasonTicketChallengeCategoryView : MonoBehaviour {
    public UITexture iconTexture;
    public UILabel label;
    public UIGrid grid;
    public PrefabPool prefabPool;
    public GameObject redPoint;
    public UILabel progressLabel;
    public UISlider progress;
    public Transform arrowTrans;

    private List<SeasonTicketChallengeItem> _itemList;
    private List<HonorPassChallengeInfo> _challengeInfoList;
    private List<UserSeasonTicketQuestData> _questDataList;
    private UserSeasonTicketData _userSeasonTicketData;

    private UITable _parentTable;
    private System.Action<HonorPassChallengeInfo, UserSeasonTicketQuestData, Transform> _onClickGetBtn;
    private HonorPassChallengeCategoryInfo _categoryInfo;

    /// <summary>
    /// Starts false, so a category begins collapsed. SetData keeps the current state when the data
    /// is refreshed.
    /// </summary>
    private bool _gridActive;

    public void SetData(UserSeasonTicketData userSeasonTicketData, long currentKey, List<HonorPassChallengeInfo> challengeInfoList, List<UserSeasonTicketQuestData> questDataList,
        UITable parentTable, System.Action<HonorPassChallengeInfo, UserSeasonTicketQuestData, Transform> onClickGetBtn) {
        this._userSeasonTicketData = userSeasonTicketData;
        this._challengeInfoList = challengeInfoList;
        this._questDataList = questDataList;
        this._parentTable = parentTable;
        this._onClickGetBtn = onClickGetBtn;
        _categoryInfo = ConfigManager.inst.DB_HonorPassChallengeCategory.GetData(currentKey);
        // If the key has no config row, the label and icon keep whatever they showed before.
        if(_categoryInfo != null) {
            this.label.text = _categoryInfo.CategoryName;
            BuilderFactory.Instance.Build(iconTexture, _categoryInfo.IconPath);
        }
        NGUITools.SetActive(redPoint, SeasonTicketManager.Instance.HaveComplete(challengeInfoList));

        int max;
        var count = SeasonTicketManager.Instance.HaveCompleteRewardCount(challengeInfoList, out max);
        progressLabel.text = string.Format("{0}/{1}", count, max);
        // A max of 0 shows a full bar instead of dividing by zero. For example, 3 of 8 gives
        // 0.375.
        this.progress.value = max > 0 ? count * 1.0f / max : 1.0f;
        UpdateGrid();
    }

    private void UpdateGrid() {
        NGUITools.SetActive(grid.gameObject, _gridActive);
        if(_gridActive) {
            var infoList = SortChallengeInfoList();

            var cnt = _challengeInfoList.Count;
            // Spawns or reuses one pooled item per challenge. Items are filled from the sorted
            // list, not in the input order.
            prefabPool.GetSpawnCount(cnt, ref _itemList, true);
            for(int i = 0; i < cnt; i++) {
                var info = infoList[i];
                _itemList[i].SetData(_categoryInfo, _userSeasonTicketData, info.challengeInfo, info.questData, _onClickGetBtn);
            }
            this.grid.Reposition();
        }
        // The arrow turns -90 degrees on z while expanded and returns to its default rotation when
        // collapsed.
        arrowTrans.localRotation = _gridActive ? Quaternion.Euler(new Vector3(0f, 0f, -90f)) : Quaternion.identity;
    }

    private struct ChallengeQuestData {
        public HonorPassChallengeInfo challengeInfo;
        public UserSeasonTicketQuestData questData;
    }

    private List<ChallengeQuestData> _infoList;

    /// <summary>
    /// _infoList is reused between calls and cleared each time. questDataList must be at least as
    /// long as challengeInfoList, because entries are paired by position. A null quest record
    /// counts as not complete.
    /// </summary>
    private List<ChallengeQuestData> SortChallengeInfoList() {
        if(_infoList == null) {
            _infoList = new List<ChallengeQuestData>();
        }
        _infoList.Clear();
        var cnt = _challengeInfoList.Count;
        for(int i = 0; i < cnt; i++) {
            var questData = _questDataList[i];
            ChallengeQuestData data;
            data = new ChallengeQuestData();
            data.challengeInfo = _challengeInfoList[i];
            data.questData = questData;
            _infoList.Add(data);
        }
        // Complete comes first, then other statuses, then Reward, with ties broken by ascending
        // internalId. For example, ids 5 Reward, 2 Not_Complete and 9 Complete sort as 9, 2, 5.
        _infoList.Sort((x, y) => {
            var status_x = x.questData == null ? UserSeasonTicketQuestData.Statue.Not_Complete : x.questData.status;
            var status_y = y.questData == null ? UserSeasonTicketQuestData.Statue.Not_Complete : y.questData.status;
            if(status_x == UserSeasonTicketQuestData.Statue.Complete && status_y != UserSeasonTicketQuestData.Statue.Complete)
                return -1;
            else if(status_x != UserSeasonTicketQuestData.Statue.Complete && status_y == UserSeasonTicketQuestData.Statue.Complete)
                return 1;
            else if(status_x == UserSeasonTicketQuestData.Statue.Reward && status_y != UserSeasonTicketQuestData.Statue.Reward)
                return 1;
            else if(status_x != UserSeasonTicketQuestData.Statue.Reward && status_y == UserSeasonTicketQuestData.Statue.Reward)
                return -1;
            else
                return x.challengeInfo.internalId.CompareTo(y.challengeInfo.internalId);
        });
        return _infoList;
    }

    public void OnClickCatetory() {
        _gridActive = !_gridActive;
        UpdateGrid();
        // The parent table is repositioned after the grid, so sibling categories move to fit the
        // new height.
        _parentTable.Reposition();
    }
}
