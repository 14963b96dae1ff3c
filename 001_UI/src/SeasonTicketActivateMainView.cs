/*
 * Fills the activation view from a season's config: the top-up image, the translated description,
 * and a go-to button shown only while the season ticket HUD is visible.
 */
using UnityEngine;

public class SeasonTicketActivateMainView : MonoBehaviour
{
    public UITexture texture;
    public UILabel descLabel;
    public UIButton gotoBtn;

    public void SetData(HonorPassSeasonInfo seasonInfo)
    {
        BuilderFactory.Instance.Build(texture, seasonInfo.TopUpImage);
        descLabel.text = Utils.XLAT(seasonInfo.topUpdescription);
        NGUITools.SetActive(gotoBtn.gameObject, SeasonTicketManager.Instance.IsSeasonTicketHudVisiable());
    }
}
