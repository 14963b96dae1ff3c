/*
 * Kingdom rewards tab. It shows the kingdom's score and rank from KMQuestManager.ShowData and
 * fills a template list with the kingdom buff ids. SetData tears down the previous generator
 * before building a new one, so it can be called again on refresh.
 */
using UI;
using UnityEngine;

public class KMKingdomRewardsView : MonoBehaviour
{
    [SerializeField] private UILabel _labelKingdomRank;
    [SerializeField] private UILabel _labelKingdomScore;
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
    
    public void OnKingdomRankClick()
    {
        UIManager.inst.OpenPopup("KingdomMobilization/KMKingdomRewardsPopup");
    }
    
    private void UpdateUI()
    {
        _labelKingdomScore.text = Utils.XLAT("event_alliance_score", new object[] { "0", KMQuestManager.Instance.ShowData.KingdomScore});

        // A rank of zero or below means the kingdom is not ranked yet.
        if (KMQuestManager.Instance.ShowData.KingdomRank <= 0)
        {
            _labelKingdomRank.text = Utils.XLAT("event_no_rankings_yet");
        }
        else
        {
            _labelKingdomRank.text = Utils.XLAT("event_alliance_rank", new object[] { "0", KMQuestManager.Instance.ShowData.KingdomRank });
        }
        
        _autoGenerator = new TemplateAutoGenerator(_scrollView, _grid, _itemPrefab);
        // The buff ids arrive already filtered to positive values by KingdomBuffList.
        _autoGenerator.Set(KMQuestManager.Instance.ShowData.KingdomBuffList);
    }
}
