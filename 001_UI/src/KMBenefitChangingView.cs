/*
 * Shows how the alliance's activity level moved from an old value to a current one, both read from
 * the quest manager's show data, along with the score bonus each level grants. When the two levels
 * are equal, only the single-level root is shown; otherwise the two-level root shows both levels.
 * A drop gets the red arrow and down effect, and any other case gets the green arrow and up
 * effect. Level icons come from the alliance level config table and are built only when that table
 * has a row for the level.
 */
using UnityEngine;
using UI;

public class KMBenefitChangingView : MonoBehaviour
{
    [SerializeField]
    private UILabel _labelAllianceScore;
    [SerializeField]
    private UILabel _labelOldLevel;
    [SerializeField]
    private UILabel _labelOldLevelBenefit;
    [SerializeField]
    private UILabel _labelCurLevel;
    [SerializeField]
    private UILabel _labeCurLevelBenefit;

    [SerializeField]
    private UILabel _labelLevel;
    [SerializeField]
    private UILabel _labeLevelBenefit;

    [SerializeField]
    private GameObject _objRedArrow;
    [SerializeField]
    private GameObject _objGreenArrow;

    [SerializeField]
    private GameObject _objRootOne;
    [SerializeField]
    private GameObject _objRootTwo;

    [SerializeField]
    private UITexture _textureOld;
    [SerializeField]
    private UITexture _textureCur;
    [SerializeField]
    private UITexture _textureOne;

    [SerializeField]
    private GameObject _objEffectUp;
    [SerializeField]
    private GameObject _objEffectDown;

    public void SetData()
    {
        long old = KMQuestManager.Instance.ShowData.AllianceOldLevel;
        long cur = KMQuestManager.Instance.ShowData.AllianceCurLevel;

        _labelAllianceScore.text = Utils.XLAT("toast_alliance_score", "0", KMQuestManager.Instance.ShowData.AllianceScore);
        _labelOldLevel.text = old.ToString();
        // The current level fills both the single-level label and the current label of the
        // two-level layout, so whichever root is active shows it.
        _labelLevel.text = _labelCurLevel.text = cur.ToString();
        // The config ratio is a multiplier, so subtracting 1 and multiplying by 100 gives the
        // bonus percent. For example, a ratio of 1.5 gives 0.5 * 100, shown as "50%".
        _labelOldLevelBenefit.text = Utils.XLAT("toast_score_bonus", "0", (ConfigManager.inst.DB_KDActivityAllianceLevel.GetScoreRatioByLevel(old) - 1) * 100 + "%");
        _labeLevelBenefit.text = _labeCurLevelBenefit.text = Utils.XLAT("toast_score_bonus", "0", (ConfigManager.inst.DB_KDActivityAllianceLevel.GetScoreRatioByLevel(cur) - 1) * 100 + "%");

        // The two roots are mutually exclusive on old == cur.
        NGUITools.SetActive(_objRootOne, old == cur);
        NGUITools.SetActive(_objRootTwo, old != cur);
        // Arrows and effects split on cur < old, so an unchanged level counts as not dropped and
        // gets the green arrow and up effect.
        NGUITools.SetActive(_objRedArrow, cur < old);
        NGUITools.SetActive(_objGreenArrow, cur >= old);
        NGUITools.SetActive(_objEffectDown, cur < old);
        NGUITools.SetActive(_objEffectUp, cur >= old);

        var oldLevelStatistic = ConfigManager.inst.DB_KDActivityAllianceLevel.GetByLevel(old);
        var curLevelStatistic = ConfigManager.inst.DB_KDActivityAllianceLevel.GetByLevel(cur);

        // A level with no config row leaves its texture unchanged, since nothing is built for it.
        if (oldLevelStatistic != null)
        {
            BuilderFactory.Instance.HandyBuild(_textureOld, oldLevelStatistic.IconPath, null);
        }
        if (curLevelStatistic != null)
        {
            BuilderFactory.Instance.HandyBuild(_textureCur, curLevelStatistic.IconPath, null);
            BuilderFactory.Instance.HandyBuild(_textureOne, curLevelStatistic.IconPath, null);
        }
    }

    public void ClearData()
    {
    }

    public void OnButtonAllianceBonusInfoClicked()
    {
        UIManager.inst.OpenPopup("KingdomMobilization/KMAllianceBonusPopup", null);
    }
}
