/*
 * Drives the dragon emblem screen, which has a tab per skill usability, an eight-slot skill bar
 * and a treasury of emblems for the chosen slot. OnOpen subscribes to manager, item-database and
 * message-hub events, and OnClose removes each of them. Each of those handlers calls RefreshView,
 * which rebuilds the bar and then the treasury. The treasury refresh calls back into
 * OnClickHandBookOrData with the component it chose, so selection state passes through the shared
 * AvalonArtifactManager fields (CurrentInternalID, CurrentSelectPos, CurrentHasCount, CurrentPos)
 * and back into this dialog. Several button handlers send requests through the manager.
 */
using System.Collections.Generic;
using UI;
using DB;
using UnityEngine;

public class DragonEmblemMainDialog : Dialog
{
    /// <summary>
    /// Carries the usability tab and the skill-bar slot the dialog opens on.
    /// </summary>
    public class OpenParameter : DialogParameter
    {
        public string usability;
        public int slotIndex;
    }

    public DragonEmblemMainView mainView;

    /// <summary>
    /// Key of the current tab, one of the four strings handled by GetIndexByUsability.
    /// </summary>
    private string _usability;
    /// <summary>
    /// Component data last selected in the treasury. The action buttons act on it, and
    /// OnClickHandBookOrData uses it to skip a repeated selection.
    /// </summary>
    private AvalonArtifactComponentData _componentData;
    /// <summary>
    /// Zero-based skill-bar slot; the manager's CurrentPos is this value plus one, as set in
    /// DragonEmblemMainView.SetSkillBarSlotListSelected.
    /// </summary>
    private int _slotIndex = -1;
    /// <summary>
    /// Skill id in the selected slot, or 0 when the slot is empty or out of range; IsEquiped reads
    /// it.
    /// </summary>
    private long _skill_id = -1;

    /// <summary>
    /// Per-usability snapshot of the slot and scroll position, written when a tab is left and read
    /// when that tab is entered again.
    /// </summary>
    private Dictionary<string, DragonEmblemLastData> _lastDataDic = new Dictionary<string, DragonEmblemLastData>();

    public override void OnOpen(UIParameter orgParam = null)
    {
        if (null == orgParam)
        {
            _usability = "attack";
            _slotIndex = 0;
        }
        else
        {
            OpenParameter parameter = orgParam as OpenParameter;
            _usability = parameter.usability;
            _slotIndex = parameter.slotIndex;
        }
        // _usability and _slotIndex must be set before this call, because GetSkillId reads both.
        _skill_id = GetSkillId();
        AvalonArtifactManager.CurrentAvalonType = AvalonType.Emblem;
        AvalonArtifactManager.Instance.OnRequestLearn += OnRequestLearn;
        AvalonArtifactManager.Instance.OnRequestCraft += OnRequestCraft;
        AvalonArtifactManager.Instance.OnResponseUpgrade += OnReponseUpgrade;
        AvalonArtifactManager.Instance.OnRequestEmbedOrRemove += OnRequestEmbedOrRemove;

        DragonEmblemManager.Instance.OnSmeltDataChanged += OnSmelterDataChanged;

        DBManager.inst.DB_Item.onDataChanged += OnItemDataChanged;
        // Skill-column updates arrive over the message hub rather than as a C# event, so OnClose
        // removes them with RemoveEvent.
        MessageHub.inst.GetPortByAction("dragon:updateSkillColumn").AddEvent(OnResponseUpdateSkill);

        // The tab handler is assigned here rather than added, and it is removed again in OnClose.
        mainView.tab.OnSelectedHandler = OnSelectedHandler;

        NGUITools.SetActive(gameObject, true);
        // The tab index comes from the same usability-to-index table that the tab handler reads in
        // reverse; RefreshView then builds the bar and the treasury for that tab.
        int index = GetIndexByUsability(_usability);
        mainView.tab.SelectedIndex = index;
        RefreshView();

        base.OnOpen(orgParam);
    }

    public override void OnClose(UIParameter orgParam = null)
    {
        AvalonArtifactManager.Instance.OnRequestLearn -= OnRequestLearn;
        AvalonArtifactManager.Instance.OnRequestCraft -= OnRequestCraft;
        AvalonArtifactManager.Instance.OnResponseUpgrade -= OnReponseUpgrade;
        AvalonArtifactManager.Instance.OnRequestEmbedOrRemove -= OnRequestEmbedOrRemove;

        DragonEmblemManager.Instance.OnSmeltDataChanged -= OnSmelterDataChanged;

        DBManager.inst.DB_Item.onDataChanged -= OnItemDataChanged;
        mainView.tab.OnSelectedHandler -= OnSelectedHandler;
        MessageHub.inst.GetPortByAction("dragon:updateSkillColumn").RemoveEvent(OnResponseUpdateSkill);
        // Clearing the shared selection means the next open starts with CurrentInternalID 0, so
        // the treasury auto-selects the first owned emblem or, failing that, the first entry.
        AvalonArtifactManager.Instance.CurrentInternalID = 0;
        AvalonArtifactManager.Instance.CurrentSelectPos = 0;
        AvalonArtifactManager.Instance.CurrentHasCount = false;
        AvalonArtifactManager.Instance.CurrentPos = 0;
        base.OnClose(orgParam);
    }

    private void RefreshView()
    {
        // Order matters here. SetData rebuilds the slots for the current usability, and
        // SetSkillBarSlotListSelected then highlights one of them, publishes usability and
        // position to the manager and refills the treasury, which in turn calls
        // OnClickHandBookOrData with its chosen component.
        mainView.SetData(_usability, OnClickSkillBarSlot);
        mainView.SetSkillBarSlotListSelected(_usability, _slotIndex, OnClickHandBookOrData);
    }

    private long GetSkillId()
    {
        List<long> dragonSkillBarList = PlayerData.inst.dragonData.Skills.GetSkillBar(_usability);
        // An empty bar or an index past its end gives 0; for example, slot 5 of a three-entry bar
        // returns 0.
        if (null != dragonSkillBarList && _slotIndex < dragonSkillBarList.Count)
        {
            return dragonSkillBarList[_slotIndex];
        }
        return 0L;
    }

    private void OnSelectedHandler(int index)
    {
        string usability = null;
        // Tab indexes follow the same order as GetIndexByUsability.
        switch (index)
        {
            case 0:
                usability = "attack";
                break;
            case 1:
                usability = "defend";
                break;
            case 2:
                usability = "gather";
                break;
            case 3:
                usability = "attack_monster";
                break;
        }
        // Reselecting the current tab does nothing, so no snapshot is overwritten.
        if (_usability == usability)
        {
            return;
        }
        // Snapshot of the tab being left, stored under the old usability before _usability
        // changes.
        DragonEmblemLastData lastData = new DragonEmblemLastData();
        lastData.slotIndex = _slotIndex;
        lastData.scrollViewPos = mainView.scollView.gameObject.transform.localPosition;
        lastData.panelClipOffset = mainView.scollView.panel.clipOffset;
        if (_lastDataDic.ContainsKey(_usability))
        {
            _lastDataDic[_usability] = lastData;
        }
        else
        {
            _lastDataDic.Add(_usability, lastData);
        }
        // A tab visited before gets its slot back, and a first visit starts at slot 0. For
        // example, leaving "attack" at slot 3 for "defend" stores 3 under "attack", and returning
        // to "attack" restores slot 3 and its scroll offset.
        _usability = usability;
        DragonEmblemLastData curLastData = null;
        if (_lastDataDic.ContainsKey(usability))
        {
            curLastData = _lastDataDic[usability];
        }
        _slotIndex = curLastData == null ? 0 : curLastData.slotIndex;
        // When the slot already holds an emblem, CurrentInternalID is cleared so the treasury
        // auto-selects the first owned component; otherwise only the position is reset.
        if (null != AvalonArtifactManager.GetInstance(AvalonType.Emblem).GetEmblemInfoBySlot(_slotIndex))
        {
            AvalonArtifactManager.Instance.CurrentInternalID = 0;
            AvalonArtifactManager.Instance.CurrentSelectPos = _slotIndex;
        }
        else
        {
            AvalonArtifactManager.Instance.CurrentSelectPos = 0;
        }
        RefreshView();
        // Runs after RefreshView, so the offsets apply to the rebuilt content. A null snapshot
        // (first visit) resets the scroll view instead.
        mainView.SetScrollView(curLastData);
        mainView.tween.ClickStatueOrTabTween();
    }

    /// <summary>
    /// Maps a usability key to its tab index; any other string gives -1.
    /// </summary>
    private int GetIndexByUsability(string usability)
    {
        switch (usability)
        {
            case "attack":
                return 0;
            case "defend":
                return 1;
            case "gather":
                return 2;
            case "attack_monster":
                return 3;
            default:
                return -1;
        }
    }

    #region  响应系统属性变化
    private void OnRequestLearn(long itemID)
    {
        // Rebuilds the view with the current selection fields, then shows the activation popup.
        RefreshView();
        UIManager.inst.OpenPopup("AvalonArtifact/AvalonArtifactActivateSuccessPopup", null);
    }

    private void OnRequestCraft(long itemID)
    {
        // CurrentInternalID still holds the crafted emblem's id, written in
        // OnClickActivationOrCraftingBtn. Requiring a count and position 0 makes the treasury
        // reselect the owned, unplaced copy of that emblem.
        AvalonArtifactManager.Instance.CurrentHasCount = true;
        AvalonArtifactManager.Instance.CurrentSelectPos = 0;
        RefreshView();
        UIManager.inst.OpenPopup("AvalonArtifact/AvalonArtifactSuccessPopup", new AvalonArtifactSuccessPopup.Parameter() { IsCrafting = true, IsEquipped = IsEquiped() });
    }

    /// <summary>
    /// True only when _slotIndex is at or beyond the skill_slot value for the dragon's current
    /// level and _skill_id resolves to a skill config; with skill_slot 4 and slot 2 it is false
    /// whatever the skill.
    /// </summary>
    private bool IsEquiped()
    {
        DragonInfo curDragonInfo = ConfigManager.inst.DB_ConfigDragon.GetDragonInfoByLevel(PlayerData.inst.dragonData.Level);
        int skillSlot = curDragonInfo.skill_slot;

        return _slotIndex >= skillSlot && null != ConfigManager.inst.DB_ConfigDragonSkillMain.GetSkillMainInfo(_skill_id);
    }

    private void OnReponseUpgrade(long itemId, long pos, long nextInternadId)
    {
        // Pointing CurrentInternalID at the next id and CurrentSelectPos at pos lets the refresh
        // reselect the upgraded emblem. CurrentHasCount keeps its earlier value, and the equipped
        // flag for the popup is read before the refresh.
        AvalonArtifactManager.Instance.CurrentInternalID = nextInternadId;
        bool isEquiped = AvalonArtifactManager.Instance.GetEquipped(pos) > 0;
        UIManager.inst.OpenPopup("AvalonArtifact/AvalonArtifactSuccessPopup", new AvalonArtifactSuccessPopup.Parameter() { IsCrafting = false, IsEquipped = isEquiped });
        AvalonArtifactManager.Instance.CurrentSelectPos = pos;
        RefreshView();
    }

    private void OnRequestEmbedOrRemove(long itemId, long pos)
    {
        // A positive itemId means an emblem was embedded, so the selection follows it to that
        // position. An itemId of 0 means removal, so position 0 is selected, where the treasury
        // looks for the unplaced copy.
        if (itemId > 0)
        {
            AvalonArtifactManager.Instance.CurrentSelectPos = pos;
        }
        else
        {
            AvalonArtifactManager.Instance.CurrentSelectPos = 0;
        }
        RefreshView();
    }

    /// <summary>
    /// Smelt, item and skill-column changes all redraw the whole view with the current selection.
    /// </summary>
    private void OnSmelterDataChanged(DragonEmblemInfo emblemInfo)
    {
        RefreshView();
    }

    private void OnItemDataChanged(long itemId)
    {
        RefreshView();
    }

    private void OnResponseUpdateSkill(object data)
    {
        RefreshView();
    }

    #endregion  响应系统属性变化

    #region 点击事件
    /// <summary>
    /// 上方技能条点击响应
    /// </summary>
    private void OnClickSkillBarSlot(string usability, int slotIndex, long skill_id)
    {
        // Clicking the slot that is already selected does nothing.
        if (_usability == usability && _slotIndex == slotIndex)
        {
            return;
        }
        // A locked slot only shows a toast whose "num" parameter is the unlock level from config,
        // and the selection stays unchanged.
        if (DragonEmblemManager.Instance.IsLocked(slotIndex))
        {
            int unlockLevel = ConfigManager.inst.DB_ConfigDragon.GetSlotUnlockLevel(slotIndex);
            Dictionary<string, string> para = new Dictionary<string, string>();
            para["num"] = unlockLevel.ToString();
            string message = I2.Loc.ScriptLocalization.GetWithPara("toast_dragon_skill_slot_locked", para, true);
            UIManager.inst.toast.Show(message);
            return;
        }
        // Unlike RefreshView, this path skips mainView.SetData, so slot contents are not rebuilt;
        // only the highlight and the treasury are.
        _usability = usability;
        _slotIndex = slotIndex;
        _skill_id = skill_id;
        // Same selection reset as in OnSelectedHandler.
        if (null != AvalonArtifactManager.GetInstance(AvalonType.Emblem).GetEmblemInfoBySlot(_slotIndex))
        {
            AvalonArtifactManager.Instance.CurrentInternalID = 0;
            AvalonArtifactManager.Instance.CurrentSelectPos = _slotIndex;
        }
        else
        {
            AvalonArtifactManager.Instance.CurrentSelectPos = 0;
        }
        mainView.SetSkillBarSlotListSelected(usability, slotIndex, OnClickHandBookOrData);
        mainView.tween.ClickStatueOrTabTween();
    }

    /// <summary>
    /// 选中图鉴
    /// </summary>
    private void OnClickHandBookOrData(AvalonArtifactComponent component, bool click)
    {
        AvalonArtifactComponentData componentData = component.Data;
        // Stops when == reports the current selection. Treasury refreshes build new data objects
        // for handbook entries, so those entries pass this check again after each refresh.
        if (_componentData == componentData)
        {
            return;
        }
        _componentData = componentData;
        // Publishes id, position and owned state to the manager; TreasuryView.SetData matches on
        // these values at the next refresh to keep this selection.
        AvalonArtifactManager.Instance.CurrentInternalID = componentData.ArtifactInfo.InternalID;
        AvalonArtifactManager.Instance.CurrentSelectPos = componentData.Pos;
        AvalonArtifactManager.Instance.CurrentHasCount = componentData.Count > 0;
        mainView.SetTreasuryViewSelected(componentData);
        mainView.tween.ClickAvalonArtifactComponentTween();
    }

    /// <summary>
    /// 点击加号打开附魔页面
    /// </summary>
    public void OnClickAddBtn()
    {
        long emblemID = AvalonArtifactManager.Instance.CurrentInternalID;
        // Opens the smelt dialog for CurrentInternalID, which OnClickHandBookOrData keeps in step
        // with the selection.
        UIManager.inst.OpenDlg("DragonEmblem/DragonEmblemSmeltDlg", new DragonEmblemSmeltDialog.Parameter() { EmblemID = emblemID }, true, true, true);
    }

    /// <summary>
    /// 点击激活或制作按钮
    /// </summary>
    public void OnClickActivationOrCraftingBtn()
    {
        if (null != _componentData)
        {
            // The id is written before any request, so the treasury refresh in OnRequestCraft
            // matches on this emblem.
            AvalonArtifactManager.Instance.CurrentInternalID = _componentData.ArtifactInfo.InternalID;
            // Learned emblems are crafted and unlearned ones activated. If the manager's check
            // fails, the no-resources popup opens with the matching state instead of sending a
            // request.
            if (_componentData.IsLearned)
            {
                if (AvalonArtifactManager.Instance.CanCraft())
                {
                    AvalonArtifactManager.Instance.RequestCraft(_componentData.ItemInfo.internalId);
                }
                else
                {
                    UIManager.inst.OpenPopup("AvalonArtifact/AvalonArtifactNoResPopup", new AvalonArtifactNoResPopup.Parameter() { state = AvalonArtifactState.Crafting });
                }
            }
            else
            {
                if (AvalonArtifactManager.Instance.CanActivate(0))
                {
                    AvalonArtifactManager.Instance.RequestLearn(_componentData.ItemInfo.internalId);
                }
                else
                {
                    UIManager.inst.OpenPopup("AvalonArtifact/AvalonArtifactNoResPopup", new AvalonArtifactNoResPopup.Parameter() { state = AvalonArtifactState.Activation });
                }
            }
        }
    }

    /// <summary>
    /// 点击分解按钮
    /// </summary>
    public void OnClickDecomposeBtn()
    {
        // A component whose position is above 0 gets the cannot-dismantle toast; only position 0
        // goes on to the smelt dialog.
        if (_componentData.Pos > 0)
        {
            UIManager.inst.toast.Show(Utils.XLAT("toast_dragon_emblem_cannot_dismantle"));
            return;
        }
        long emblemID = AvalonArtifactManager.Instance.CurrentInternalID;
        UIManager.inst.CloseTopPopup();
        UIManager.inst.OpenDlg("DragonEmblem/DragonEmblemSmeltDlg", new DragonEmblemSmeltDialog.Parameter() { EmblemID = emblemID }, true, true, true);
    }

    /// <summary>
    /// 点击装配按钮
    /// </summary>
    public void OnClickEquipBtn()
    {
        if (null != _componentData)
        {
            long internalId = _componentData.ItemInfo.internalId;
            // CurrentPos is the selected slot plus one, as SetSkillBarSlotListSelected sets it.
            AvalonArtifactManager.Instance.RequestEmbedOrRemove(internalId, AvalonArtifactManager.Instance.CurrentPos);
        }
    }

    /// <summary>
    /// 点击移除按钮
    /// </summary>
    public void OnClickRemoveBtn()
    {
        if (null != _componentData)
        {
            // An item id of 0 is the remove form of the same request; OnRequestEmbedOrRemove
            // likewise treats an id of 0 as removal and selects position 0.
            AvalonArtifactManager.Instance.RequestEmbedOrRemove(0, AvalonArtifactManager.Instance.CurrentPos);
        }
    }

    /// <summary>
    /// 点击进化按钮
    /// </summary> 
    public void OnClickUpgradeBtn()
    {
        if (null != _componentData)
        {
            // Emblems the manager reports as not upgradeable get a toast, and no popup opens.
            if (!AvalonArtifactManager.Instance.IsUpgradeable(_componentData.ArtifactInfo.InternalID))
            {
                UIManager.inst.toast.Show(Utils.XLAT("toast_dragon_emblem_cannot_upgrade"));
                return;
            }
            UIManager.inst.OpenPopup("AvalonArtifact/AvalonArtifactUpgradePopup", null);
        }
    }
    #endregion 点击事件

    public void OnShowEmblemHandbook()
    {
        // The handbook popup gets two callbacks from this dialog: one lists emblem infos for a
        // sort id, the other builds a benefit's unlock-level text.
        UIManager.inst.OpenPopup("HandbookPopup", new HandbookPopup.Parameter()
        {
            TitleKey = "dragon_emblem_showcase_title",
            SlotType = GemConstant.SlotType.dragon_emblem,
            GetInfoListBySortID = GetInfoListBySortID,
            GetBenefitTip = GetBenefitTip,
        });
    }

    /// <summary>
    /// Handbook rows with no matching emblem config are skipped, so the result can be shorter than
    /// the sort's entry list.
    /// </summary>
    private List<IHandbookInfo> GetInfoListBySortID(long sortId)
    {
        List<IHandbookInfo> infoList = new List<IHandbookInfo>();
        List<EquipmentGemHandbookInfo> sortInfoList = ConfigManager.inst.DB_GemHandbook.GetBySort(sortId);
        for (int i = 0; i < sortInfoList.Count; ++i)
        {
            EquipmentGemHandbookInfo bookInfo = sortInfoList[i];
            DragonEmblemInfo info = ConfigManager.inst.DB_DragonEmblem.GetInfoByHankbookId(bookInfo.internalId);
            if (info != null)
            {
                infoList.Add(info);
            }
        }
        return infoList;
    }

    private string GetBenefitTip(long internalID, int index)
    {
        // The index picks which benefit's unlock level the manager returns, and that level is
        // passed as a format argument to the localized subtitle.
        long benefitUnlockLevel = AvalonArtifactManager.Instance.GetBenefitUnlockLevel(internalID, index);
        string benefitLevel = Utils.XLAT("dragon_emblem_level_needed_subtitle", "0", benefitUnlockLevel.ToString());
        return benefitLevel;
    }
}

/// <summary>
/// Per-tab snapshot kept in _lastDataDic: the selected slot plus the scroll view's local position
/// and panel clip offset, which SetScrollView applies together.
/// </summary>
public class DragonEmblemLastData
{
    public int slotIndex;
    public Vector3 scrollViewPos;
    public Vector2 panelClipOffset;
}
