/*
 * Shows the not-opened season page: a fixed banner texture and a description localized from the
 * key passed to InitPage.
 */
using UnityEngine;

public class SeasonNotOpenedPage : MonoBehaviour {
    public UITexture _bg;
    public UILabel _description;

    public void InitPage(string contentkey) {
        gameObject.SetActive(true);
        _contentKey = contentkey;
        UpdateUI();
    }

    public void DisposePage() {
        gameObject.SetActive(false);
    }

    private void UpdateUI() {
        BuilderFactory.Instance.HandyBuild(_bg, BG_PATH);
        _description.text = Utils.XLAT(_contentKey);
    }

    private const string BG_PATH = "Texture/GUI_Textures/magic_tower_plot_banner";
    private string _contentKey = string.Empty;
}
