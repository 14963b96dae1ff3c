using DB;
using UnityEngine;

/// <summary>
/// A hero's stars: one child per star, the hero's stars lit (active), the rest dim; with
/// showEmpty off the dim ones are hidden.
/// </summary>
public class ParliamentHeroStar : MonoBehaviour
{
    public void SetData(ParliamentHeroInfo heroInfo, LegendCardData legendCardData, bool showEmpty = true)
    {
        long stars = legendCardData != null ? legendCardData.Star : 0;
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform star = transform.GetChild(i);
            bool lit = i < stars;
            UISprite sprite = star.GetComponent<UISprite>();
            if (sprite != null)
            {
                sprite.color = lit ? Color.white : Color.gray;
            }
            star.gameObject.SetActive(heroInfo != null && i < ParliamentHeroInfo.MaxStar && (lit || showEmpty));
        }
    }
}
