/*
 * Wraps one hero frame in a list. SetData stores a card and fills the inner ParliamentHeroItem,
 * and a click forwards the stored card to OnHeroFramePressed. RefreshUI turns the highlight on
 * only when the stored card's hero matches the card passed in.
 */
using System;
using UnityEngine;

public class ParliamentHeroItemWrapper : MonoBehaviour
{
    [SerializeField] private ParliamentHeroItem _parliamentHeroItem;
    [SerializeField] private GameObject _highlightNode;

    private DB.LegendCardData _legendCardData;

    public Action<DB.LegendCardData> OnHeroFramePressed;

    /// <summary>
    /// 0 stands for no card set.
    /// </summary>
    public long LegendId
    {
        get
        {
            if (_legendCardData != null)
            {
                return _legendCardData.LegendId;
            }
            return 0;
        }
    }

    public void SetData(DB.LegendCardData legendCardData)
    {
        _legendCardData = legendCardData;
        UpdateUI();
    }

    public void OnHeroFrameClicked()
    {
        // Clicks are ignored until a card is set, and also when no handler is attached.
        if (_legendCardData == null)
        {
            return;
        }
        if (OnHeroFramePressed != null)
        {
            OnHeroFramePressed(_legendCardData);
        }
    }

    public void RefreshUI(DB.LegendCardData legendCardData)
    {
        // The argument is dereferenced, so it must not be null. With no card stored, the highlight
        // is hidden.
        NGUITools.SetActive(_highlightNode, _legendCardData != null && _legendCardData.LegendId == legendCardData.LegendId);
    }

    private void UpdateUI()
    {
        if (_legendCardData == null)
        {
            return;
        }
        _parliamentHeroItem.SetData(_legendCardData, true);
        // Greying uses the hero's config quality and is skipped when no config exists.
        ParliamentHeroInfo testLegendInfo = ConfigManager.inst.DB_ParliamentHero.Get(_legendCardData.LegendId);
        if (testLegendInfo != null)
        {
            _parliamentHeroItem.SetGrey(testLegendInfo.quality, false);
        }
    }
}
