/*
 * Personal rewards tab. It shows the player's score from ShowData and fills a template list with
 * the (item id, count) pairs from UserRewardList. It clears the previous generator first, so
 * SetData can run again.
 */
using UI;
using UnityEngine;

public class KMPersonalRewardsView : MonoBehaviour
{
    [SerializeField] private UILabel _labelUserScore;
    [SerializeField] private UIScrollView _scrollView;
    [SerializeField] private UIGrid _grid;
    [SerializeField] private GameObject _itemPrefab;
    
    private TemplateAutoGenerator _autoGenerator;
    
    public void SetData()
    {
        ClearData();
        UpdateUI();
    }
    
    public void ClearData()
    {
        if (_autoGenerator != null)
        {
            _autoGenerator.Clear();
        }
    }
    
    public void OnPersonalRankClick()
    {
        UIManager.inst.OpenPopup("KingdomMobilization/KMPersonalRewardsPopup");
    }
    
    private void UpdateUI()
    {
        _labelUserScore.text = Utils.XLAT("toast_my_score", new object[] { "0", KMQuestManager.Instance.ShowData.UserScore});
        
        _autoGenerator = new TemplateAutoGenerator(_scrollView, _grid, _itemPrefab);
        _autoGenerator.Set(KMQuestManager.Instance.ShowData.UserRewardList);
    }
}
