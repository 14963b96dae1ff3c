/*
 * Shows one score threshold as a column header label.
 */
using UnityEngine;

public class KMRewardRequireScoreItem : MonoBehaviour
{
    [SerializeField] private UILabel _labelScore;
    
    public void SetData(long score)
    {
        _labelScore.text = score.ToString();
    }

}
