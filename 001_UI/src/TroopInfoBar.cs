/*
 * Fills one row of troop information from a TroopInfo record, a troop count and an optional lost
 * count. The count label shows only for positive counts. The lost label and divider show together,
 * only for positive losses and only when both are assigned. Level, icon and localized name are set
 * for whichever widgets exist.
 */
using UnityEngine;

public class TroopInfoBar : MonoBehaviour
{
    //attend to view
    public UILabel troopCount;

    public UILabel level;

    public UISprite image;

    public UILabel troopName;

    public UILabel lostCount;

    public UILabel textDivider;

    public void SetData(TroopInfo info, long count, long lost = 0)
    {
        // A null record logs an error and leaves the row untouched.
        if (info == null)
        {
            Debug.LogError("Got null info for troop data");
            return;
        }
        if (count > 0)
        {
            this.troopCount.text = count.ToString();
            troopCount.gameObject.SetActive(true);
        }
        else
        {
            troopCount.gameObject.SetActive(false);
        }

        if (lost > 0 && lostCount!=null && textDivider!=null)
        {
            this.lostCount.text = lost.ToString();
            lostCount.gameObject.SetActive(true);
            textDivider.gameObject.SetActive(true);
        }
        else if (lostCount != null && textDivider != null)
        {
            lostCount.gameObject.SetActive(false);
            textDivider.gameObject.SetActive(false);
        }

        if (level != null)
        {
            level.text = info.m_Level.ToString();
        }
        if (image != null)
        {
            image.spriteName = info.m_Icon;
        }
        if (troopName != null)
        {
            troopName.text = I2.Loc.ScriptLocalization.Get(info.m_Name, true);
        }
    }
}
