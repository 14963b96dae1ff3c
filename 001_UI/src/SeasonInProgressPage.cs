/*
 * Switches the in-progress season page between a claim tab and a rob tab through a button bar. The
 * bar's index is stored per user under CLAIM_OR_ROB_KEY, and InitPage reapplies it to the bar.
 */
using UnityEngine;

public class SeasonInProgressPage : MonoBehaviour {
    public UIButtonBar _uiButtonBar;
    public ClaimResourcesTab _claimResourcesTab;
    public RobResourcesTab _robResourcesTab;
    public const string CLAIM_OR_ROB_KEY = "ClaimOrRob";

    public void InitPage() {
        gameObject.SetActive(true);

        // The selection handler is added once per open; DisposePage removes it and clears the flag
        // so reopening the page adds it again.
        if (!_initialized) {
            _initialized = true;
            _uiButtonBar.OnSelectedHandler += OnCategoryBtnClicked;
        }
        UpdateUI();
    }

    /// <summary>
    /// Both tabs are disposed with true, which also removes their event handlers.
    /// </summary>
    public void DisposePage() {
        _uiButtonBar.OnSelectedHandler -= OnCategoryBtnClicked;
        _initialized = false;
        _claimResourcesTab.DisposeTab(true);
        _robResourcesTab.DisposeTab(true);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Reads the index that OnCategoryBtnClicked saved for this user.
    /// </summary>
    private void SetDefaultTab() {
        _uiButtonBar.SelectedIndex = PlayerPrefsEx.GetIntByUid(CLAIM_OR_ROB_KEY);
    }

    /// <summary>
    /// Index 0 means the claim tab and any other index the rob tab. The tab being hidden is
    /// disposed with false so it keeps its handlers.
    /// </summary>
    private void OnCategoryBtnClicked(int index) {
        if (index == 0) {
            _robResourcesTab.DisposeTab(false);
            _claimResourcesTab.InitTab();
        } else {
            _claimResourcesTab.DisposeTab(false);
            _robResourcesTab.InitTab();
        }
        PlayerPrefsEx.SetIntByUid(CLAIM_OR_ROB_KEY, index);
        PlayerPrefsEx.Save();
    }

    private void UpdateUI() {
        SetDefaultTab();
    }

    private bool _initialized;
}
