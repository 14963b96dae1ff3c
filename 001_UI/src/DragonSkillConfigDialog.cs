/*
 * Shows the player dragon's skill bars in a tabbed dialog. The tab bar picks an index into
 * USABILITIES, and OnSelectedHandler asks the dragon data for that bar's skill ids. It then
 * resizes a pooled label list to one label per id and writes each skill's translated group name
 * and level.
 */
using System.Collections.Generic;
using UI;

/// <summary>
/// The dragon's skill bars, one tab per usability (attack, defend, gather, attack monster): the
/// skills set in the chosen bar, one line each ("-" for an empty slot).
/// </summary>
public class DragonSkillConfigDialog : Dialog
{
    public class Parameter : DialogParameter
    {
        /// <summary>
        /// Index of the tab to open with; a negative value or a missing parameter falls back to the
        /// first tab.
        /// </summary>
        public int tabIndex;
    }

    public UIButtonBar tab;
    public UIGrid grid;
    public PrefabPool prefabPool;

    /// <summary>
    /// Tab order must match these names, since OnSelectedHandler indexes this array with the tab
    /// index.
    /// </summary>
    public static readonly string[] USABILITIES = { "attack", "defend", "gather", "attack_monster" };
    private List<UILabel> _labels;

    public override void OnOpen(UIControler.UIParameter orgParam = null)
    {
        base.OnOpen(orgParam);
        Parameter param = orgParam as Parameter;
        // The handler is set before SelectedIndex, so a selection made here can already reach
        // OnSelectedHandler.
        tab.OnSelectedHandler = OnSelectedHandler;
        tab.SelectedIndex = param != null && param.tabIndex >= 0 ? param.tabIndex : 0;
    }

    public override void OnClose(UIControler.UIParameter orgParam = null)
    {
        // Detached before the base close so the tab bar holds no callback into a closed dialog.
        tab.OnSelectedHandler = null;
        base.OnClose(orgParam);
    }

    private void OnSelectedHandler(int index)
    {
        DB.DragonData dragon = PlayerData.inst.dragonData;
        // With no dragon data or an index outside USABILITIES, the bar is null and the dialog
        // shows zero lines.
        List<long> skillBar = dragon != null && index >= 0 && index < USABILITIES.Length ? dragon.Skills.GetSkillBar(USABILITIES[index]) : null;
        int count = skillBar != null ? skillBar.Count : 0;
        // Grows or shrinks _labels to exactly count entries, so a shorter bar leaves no stale
        // lines.
        prefabPool.GetSpawnCount(count, ref _labels, true);
        for (int i = 0; i < count; i++)
        {
            ConfigDragonSkillMainInfo skill = ConfigManager.inst.DB_ConfigDragonSkillMain.GetSkillMainInfo(skillBar[i]);
            ConfigDragonSkillGroupInfo group = skill != null ? ConfigManager.inst.DB_ConfigDragonSkillGroup.GetDragonSkillGroupInfo(skill.group_id) : null;
            // For example, a group named "Fire" at level 3 gives "Fire 3"; an unknown skill id or
            // group gives "-".
            _labels[i].text = group != null ? Utils.XLAT(group.localization_name) + " " + skill.level : "-";
        }
        // Repositioned after every relabel because the number of children may have changed.
        grid.Reposition();
    }

    public void OnClosePressed()
    {
        UIManager.inst.BackToPreDlg();
    }
}
