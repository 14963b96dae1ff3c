/*
 * Fills one bonus panel of a barracks view, for the single bonus source chosen in the Inspector.
 * UpdateUI takes a unit id from the type string and builds up to eight property keys from it. For
 * each key the property config knows, it shows the property name and that source's bonus value
 * from the local benefit table. A fallback label appears only when no key matched.
 */
using System.Collections.Generic;
using I2.Loc;
using UI;
using UnityEngine;
using UnityEngine.UI;
using DB;

public enum BarracksBennifitSource
{
    HERO_SKILL = 0,
    RESEARCH,
    BUILDING,
    OTHERS
}

public class BarracksBennifitComponent : MonoBehaviour
{
    /// <summary>
    /// Maps each source to the localization key of its panel title; UpdateUI looks up
    /// bennifitSource here, and all four enum values are present.
    /// </summary>
    public static Dictionary<BarracksBennifitSource, string> titleKeyDic = new Dictionary<BarracksBennifitSource, string>()
    {
        {BarracksBennifitSource.HERO_SKILL, "id_barracks_bonuses_heroskills"},
        {BarracksBennifitSource.RESEARCH, "id_barracks_bonuses_research"},
        {BarracksBennifitSource.BUILDING, "id_barracks_bonuses_building"},
        {BarracksBennifitSource.OTHERS, "id_barracks_bonuses_other"}
    };

    /// <summary>
    /// Format strings filled with the unit id; slot i of nameLabels and valueLabels shows
    /// BENNIFITKEYS[i], so the label arrays must not be longer than eight.
    /// </summary>
    public static string[] BENNIFITKEYS = new string[8]
    {
        "prop_{0}_health",
        "prop_{0}_attack",
        "prop_{0}_defense",
        "prop_{0}_speed",
        "prop_{0}_load",
        "prop_{0}_upkeep",
        "prop_{0}_training_time",
        "prop_{0}_healing_time"
    };

    /// <summary>
    /// Chooses the panel title and which field of BenefitInfo is shown.
    /// </summary>
    public BarracksBennifitSource bennifitSource;

    public UILabel title;

    public UILabel noBenifitLabel;

    public UILabel[] nameLabels;

    public UILabel[] valueLabels;

    public void UpdateUI(string type)
    {
        // Keeps everything after the first underscore, e.g. "x_y_z" gives "y_z"; with no
        // underscore IndexOf returns -1, so the whole string is kept.
        var tid = type.Substring(type.IndexOf("_") + 1);
        title.text = ScriptLocalization.Get(titleKeyDic[bennifitSource], true);
        bool showBenifits = false;
        for (int i = 0; i < nameLabels.Length; i++)
        {
            // With tid "y_z" and i equal to 1 this yields "prop_y_z_attack".
            string key = string.Format(BENNIFITKEYS[i], tid);
            // Fetched once per slot and read only by the three sources that show a number.
            BenefitInfo info = DBManager.inst.DB_Local_Benefit.Get(key);
            switch (bennifitSource)
            {
                case BarracksBennifitSource.HERO_SKILL:
                    // A key unknown to the property config blanks both labels of the slot,
                    // clearing any text from an earlier call.
                    if (ConfigManager.inst.DB_Properties[string.Format(BENNIFITKEYS[i], tid)] != null)
                    {
                        nameLabels[i].text = ConfigManager.inst.DB_Properties[string.Format(BENNIFITKEYS[i], tid)].Name;
                        valueLabels[i].text = info.hero.ToString();
                        showBenifits = true;
                    }
                    else
                    {
                        nameLabels[i].text = string.Empty;
                        valueLabels[i].text = string.Empty;
                    }
                    break;
                case BarracksBennifitSource.RESEARCH:
                    if (ConfigManager.inst.DB_Properties[string.Format(BENNIFITKEYS[i], tid)] != null)
                    {
                        nameLabels[i].text = ConfigManager.inst.DB_Properties[string.Format(BENNIFITKEYS[i], tid)].Name;
                        valueLabels[i].text = info.research.ToString();
                        showBenifits = true;
                    }
                    else
                    {
                        nameLabels[i].text = string.Empty;
                        valueLabels[i].text = string.Empty;
                    }
                    break;
                case BarracksBennifitSource.BUILDING:
                    if (ConfigManager.inst.DB_Properties[string.Format(BENNIFITKEYS[i], tid)] != null)
                    {
                        nameLabels[i].text = ConfigManager.inst.DB_Properties[string.Format(BENNIFITKEYS[i], tid)].Name;
                        valueLabels[i].text = info.building.ToString();
                        showBenifits = true;
                    }
                    else
                    {
                        nameLabels[i].text = string.Empty;
                        valueLabels[i].text = string.Empty;
                    }
                    break;
                // This source lists the property name with an empty value.
                case BarracksBennifitSource.OTHERS:
                    if (ConfigManager.inst.DB_Properties[string.Format(BENNIFITKEYS[i], tid)] != null)
                    {
                        nameLabels[i].text = ConfigManager.inst.DB_Properties[string.Format(BENNIFITKEYS[i], tid)].Name;
                        valueLabels[i].text = string.Empty;
                        showBenifits = true;
                    }
                    else
                    {
                        nameLabels[i].text = string.Empty;
                        valueLabels[i].text = string.Empty;
                    }
                    break;
            }
        }
        // The fallback label is shown only when every slot was blanked.
        noBenifitLabel.enabled = !showBenifits;
    }
}
