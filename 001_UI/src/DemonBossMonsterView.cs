/*
 * Fills a demon info panel in one of two modes and wires up its action button. Show stores the
 * mode and reads display data from config: for snipe mode, the snipe group's top monster and its
 * linked world encounter; for boss mode, the demon_chieftain world boss. It then writes the icon,
 * the texts and the reward slots, and lays out the grid and scroll view again. OnGotoClick reads
 * the stored mode, so Show must run before the button is used. In snipe mode the button closes the
 * dialog and opens a quick search focused on the snipe group; in boss mode it uses the player's
 * summon item.
 */
using UnityEngine;
using UI;
using I2.Loc;

public class DemonBossMonsterView : MonoBehaviour
{
    [SerializeField]
    private UITexture _textureIcon;
    [SerializeField]
    private UILabel _labelName;
    [SerializeField]
    private UILabel _labelDescription;
    [SerializeField]
    private UILabel _labelSubtitle;
    [SerializeField]
    private UILabel _labelButtonText;
    [SerializeField]
    private UIButton _buttonGoto;
    [SerializeField]
    private UIScrollView _scrollView;
    [SerializeField]
    private UIGrid _grid;
    [SerializeField]
    private RewardNormalItem[] _rewardItems;

    /// <summary>
    /// Set by Show and read by OnGotoClick to choose the button action; it is DemonSnipe (0) until
    /// Show first runs.
    /// </summary>
    private MonsterType _monsterType;

    public enum MonsterType
    {
        DemonSnipe = 0,
        DemonBoss = 1,
    }

    public void Show(MonsterType monsterType)
    {
        _monsterType = monsterType;

        if (monsterType == MonsterType.DemonSnipe)
        {
            // Both the monster and its linked encounter are required. If either is missing,
            // nothing in the panel is rewritten and it keeps what an earlier Show left, though the
            // grid is still laid out again below.
            EventMonsterInfo info = ConfigManager.inst.DB_EventMonster.GetMaxMonsterInfo(DemonSnipeManager.Instance.DemonSnipeGroupId);
            if (info != null && info.LinkWorldEncounterInfo != null)
            {
                BuilderFactory.Instance.HandyBuild(_textureIcon, info.MonsterImage, null);
                _labelName.text = info.Name;
                _labelDescription.text = info.Description;
                _labelSubtitle.text = Utils.XLAT("id_rewards");
                _labelButtonText.text = Utils.XLAT("event_demon_lord_destroy_button");
                // The snipe action needs no item, so the button is enabled unconditionally in this
                // mode.
                _buttonGoto.isEnabled = true;

                // Slot 0 shows the monster's own reward, and slots 1 to 5 show the linked
                // encounter's five rewards. Names go through localization, and image names are
                // prefixed with the UI text path.
                _rewardItems[0].SetData(RewardNormalItem.RewardType.item, ScriptLocalization.Get(info.rewardDisplayName1, true), Utils.GetUITextPath() + info.rewardDisplayImage1);
                _rewardItems[1].SetData(RewardNormalItem.RewardType.item, ScriptLocalization.Get(info.LinkWorldEncounterInfo.reward_display_name_1, true), Utils.GetUITextPath() + info.LinkWorldEncounterInfo.reward_display_image_1);
                _rewardItems[2].SetData(RewardNormalItem.RewardType.item, ScriptLocalization.Get(info.LinkWorldEncounterInfo.reward_display_name_2, true), Utils.GetUITextPath() + info.LinkWorldEncounterInfo.reward_display_image_2);
                _rewardItems[3].SetData(RewardNormalItem.RewardType.item, ScriptLocalization.Get(info.LinkWorldEncounterInfo.reward_display_name_3, true), Utils.GetUITextPath() + info.LinkWorldEncounterInfo.reward_display_image_3);
                _rewardItems[4].SetData(RewardNormalItem.RewardType.item, ScriptLocalization.Get(info.LinkWorldEncounterInfo.reward_display_name_4, true), Utils.GetUITextPath() + info.LinkWorldEncounterInfo.reward_display_image_4);
                _rewardItems[5].SetData(RewardNormalItem.RewardType.item, ScriptLocalization.Get(info.LinkWorldEncounterInfo.reward_display_name_5, true), Utils.GetUITextPath() + info.LinkWorldEncounterInfo.reward_display_image_5);
                // Turned back on here because boss mode hides these two slots.
                _rewardItems[4].gameObject.SetActive(true);
                _rewardItems[5].gameObject.SetActive(true);
            }
        }
        else if (monsterType == MonsterType.DemonBoss)
        {
            // Uses the same literal that DemonSnipeManager keeps in DemonBossIdStr, which
            // CurDemonBossItemId matches summon items against.
            WorldBossStaticInfo bossInfo = ConfigManager.inst.DB_WorldBoss.GetData("demon_chieftain");
            if (bossInfo != null)
            {
                BuilderFactory.Instance.HandyBuild(_textureIcon, bossInfo.ImagePath, null);
                _labelName.text = bossInfo.LocalName;
                _labelDescription.text = bossInfo.LocalDesc;
                _labelSubtitle.text = Utils.XLAT("id_rewards");
                _labelButtonText.text = Utils.XLAT("event_demon_lord_summon_button");
                // Enabled only while the player holds a summon item for this boss, because
                // OnGotoClick needs that item id.
                _buttonGoto.isEnabled = DemonSnipeManager.Instance.CurDemonBossItemId > 0;
                // Only four slots are written here, so slots 4 and 5 are hidden until a later
                // snipe Show fills and shows them again.
                _rewardItems[0].SetData(RewardNormalItem.RewardType.item, ScriptLocalization.Get(bossInfo.DisplayItemName_1, true), Utils.GetUITextPath() + bossInfo.DisplayItemImage_1);
                _rewardItems[1].SetData(RewardNormalItem.RewardType.item, ScriptLocalization.Get(bossInfo.DisplayItemName_2, true), Utils.GetUITextPath() + bossInfo.DisplayItemImage_2);
                _rewardItems[2].SetData(RewardNormalItem.RewardType.item, ScriptLocalization.Get(bossInfo.DisplayItemName_3, true), Utils.GetUITextPath() + bossInfo.DisplayItemImage_3);
                _rewardItems[3].SetData(RewardNormalItem.RewardType.item, ScriptLocalization.Get(bossInfo.DisplayItemName_4, true), Utils.GetUITextPath() + bossInfo.DisplayItemImage_4);
                _rewardItems[4].gameObject.SetActive(false);
                _rewardItems[5].gameObject.SetActive(false);
            }
        }

        // Runs after slots 4 and 5 change visibility, so the grid packs only the active slots; the
        // scroll view then returns to its start for the new content.
        _grid.repositionNow = true;
        _grid.Reposition();
        _scrollView.ResetPosition();
    }

    public void Hide()
    {
    }

    public void OnGotoClick()
    {
        if (_monsterType == MonsterType.DemonSnipe)
        {
            // Closes the current dialog first, then requests the pvp QuickSearchPopup with the
            // snipe group id passed as focusGroupId.
            UIManager.inst.CloseDlg();
            TutorialHelperPayload.Instance.Handle2UIPanel("pvp", "popup", "QuickSearchPopup", new QuickSearchPopup.Parameter()
            {
                focusGroupId = DemonSnipeManager.Instance.DemonSnipeGroupId
            });
        }
        else if (_monsterType == MonsterType.DemonBoss)
        {
            // Checked again at click time, since the item may have been used after Show enabled
            // the button; with no item the click does nothing.
            if (DemonSnipeManager.Instance.CurDemonBossItemId > 0)
            {
                WorldBossUse useItem = new WorldBossUse(DemonSnipeManager.Instance.CurDemonBossItemId, false);
                // The callback closes every popup and the dialog whatever ret reports.
                useItem.UseItem((bool ret, object data) =>
                {
                    UIManager.inst.CloseAllPopup();
                    UIManager.inst.CloseDlg();
                });
            }
        }
    }
}
