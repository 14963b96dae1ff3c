using UnityEngine;

/// <summary>
/// The magic ladder page's claim tab; the page shows it or the rob tab.
/// </summary>
public class ClaimResourcesTab : MonoBehaviour {
    public void InitTab() {
        gameObject.SetActive(true);
    }

    public void DisposeTab(bool closeDlg = false) {
        gameObject.SetActive(false);
    }
}
