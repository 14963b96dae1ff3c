/*
 * Fills a template list with the top kingdoms from ShowData, at most three. Each SetData clears
 * the old generator and builds a new one.
 */
using UnityEngine;

public class KMRankView : MonoBehaviour
{
    [SerializeField] private UIScrollView _scrollView;
    [SerializeField] private UIGrid _grid;
    [SerializeField] private GameObject _itemPrefab;
    
    private TemplateAutoGenerator _autoGenerator;
    
    public void SetData()
    {
        ClearData();
        _autoGenerator = new TemplateAutoGenerator(_scrollView, _grid, _itemPrefab);
        _autoGenerator.Set(KMQuestManager.Instance.GetRankDataList());
    }

    public void ClearData()
    {
        if (_autoGenerator != null)
        {
            _autoGenerator.Clear();
        }
    }
}
