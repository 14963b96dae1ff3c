/*
 * Fills one row of the alliance bonus table from a level config entry and picks its background:
 * the row whose level equals the alliance's current level in KMQuestManager.ShowData gets the self
 * background, and other rows alternate between two backgrounds according to the highlight flag.
 */
using DB;
using UnityEngine;

public class KMAllianceBonusItem : MonoBehaviour
{
    [SerializeField] private UILabel _labelBonusLevel;
    [SerializeField] private UILabel _labelBonusValue;
    [SerializeField] private UILabel _labelAllianceScore;
    [SerializeField] private GameObject _rootBg0;
    [SerializeField] private GameObject _rootBg1;
    [SerializeField] private GameObject _rootBgSelf;

    public void SetData(KDActivityAllianceLevelInfo allianceLevelInfo, bool highlight)
    {
        _labelBonusLevel.text = allianceLevelInfo.allianceKDActivityLevel.ToString();
        _labelBonusValue.text = allianceLevelInfo.BonusValue;
        _labelAllianceScore.text = allianceLevelInfo.allianceScoreReq.ToString();
        
        long myAllianceLevel = KMQuestManager.Instance.ShowData.AllianceCurLevel;
        // The own-level check overrides the stripe flag. In either branch exactly one of the three
        // backgrounds stays active.
        if (myAllianceLevel == allianceLevelInfo.allianceKDActivityLevel)
        {
            _rootBgSelf.SetActive(true);
            _rootBg0.SetActive(false);
            _rootBg1.SetActive(false);
        }
        else
        {
            _rootBgSelf.SetActive(false);
            _rootBg0.SetActive(highlight);
            _rootBg1.SetActive(!highlight);
        }
        
    }

}
