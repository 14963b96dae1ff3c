/*
 * Dialog for viewing and upgrading one army tactics skill, with arrows that cycle through the
 * sorted skills of the same army type. OnShow resolves the skill and its list, wires the
 * requirement button and subscribes to the upgrade reply and skill data changes; OnHide clears and
 * unsubscribes them. UpdateUI recomputes every widget from the current skill, its level in
 * TacticsPayload and the player's points, and it runs on show, on paging, on data changes and
 * after an upgrade. The upgrade click only sends a request; the reply on "Tactics:upgradeSkill"
 * sets the success text and plays the success effect.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using Pathfinding.Serialization.JsonFx;

public class TacticsUpgradeDlg : UI.Dialog
{
    public class Parameter : UI.Dialog.DialogParameter
    {
        public long skillId;
    }

    [SerializeField]
    private TacticsSlot _tacticsSlot;
    [SerializeField]
    private UILabel _labelTitle;
    [SerializeField]
    private UILabel _labelDescription;
    [SerializeField]
    private UILabel _labelLockedStatus;
    [SerializeField]
    private UIButton _buttonUpgrade;
    [SerializeField]
    private UILabel _labelButtonText;
    [SerializeField]
    private UILabel _labelUpgradeSuccess;
    [SerializeField]
    private TacticsUpgradeSlot _tacticsUpgradeSlot;
    [SerializeField]
    private ConstructionRequirementBtn _tacticsRequireBuilding;
    [SerializeField]
    private GameObject _objRequireHead;
    [SerializeField]
    private GameObject _objSuccessEffect;
    [SerializeField]
    private GameObject _leftArrow;
    [SerializeField]
    private GameObject _rightArrow;

    /// <summary>
    /// Currently displayed skill, together with its sorted sibling list and its index in that list;
    /// UpdateUI and paging depend on the three staying consistent.
    /// </summary>
    private ArmySkillInfo _armySkillInfo;
    private List<ArmySkillInfo> _armySkillInfoList;
    private int _curIndex;

    /// <summary>
    /// Becomes true one second into the success effect, so a tap can dismiss it only after that
    /// point.
    /// </summary>
    private bool _canHideSuccess;

    public override void OnShow(UI.UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);

        _objSuccessEffect.SetActive(false);

        var param = orgParam as Parameter;
        if (param != null)
        {
            _armySkillInfo = ConfigManager.inst.DB_ArmySkill.Get(param.skillId);
            if (_armySkillInfo != null)
            {
                _armySkillInfoList = ConfigManager.inst.DB_ArmySkill.GetInfoListByTabType(_armySkillInfo.armyType);
                // The sort order defines the paging order, and the index is taken after sorting so
                // that it matches the arrows; IndexOf gives -1 if the skill is not in the list.
                _armySkillInfoList.Sort(TacticsPayload.Instance.SortSkill);
                _curIndex = _armySkillInfoList.IndexOf(_armySkillInfo);
            }
        }

        var uiBtn = _tacticsRequireBuilding.mGetMoreBtn.GetComponent<UIButton>();
        // Clearing before adding keeps repeated shows from stacking duplicate handlers on the
        // shared button.
        uiBtn.onClick.Clear();
        uiBtn.onClick.Add(new EventDelegate(delegate ()
        {
            OnGotoButtonClick();
        }));

        AddEventHandler();
        UpdateUI();
    }

    public override void OnHide(UI.UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);
        _tacticsSlot.ClearData();

        var uiBtn = _tacticsRequireBuilding.mGetMoreBtn.GetComponent<UIButton>();
        uiBtn.onClick.Clear();

        RemoveEventHandler();
    }

    private void AddEventHandler()
    {
        MessageHub.inst.GetPortByAction("Tactics:upgradeSkill").AddEvent(OnUpgradeCallback);
        DB.DBManager.inst.DB_TacticsSkill.onDataChanged += OnSkillUpdate;
    }

    private void RemoveEventHandler()
    {
        MessageHub.inst.GetPortByAction("Tactics:upgradeSkill").RemoveEvent(OnUpgradeCallback);
        DB.DBManager.inst.DB_TacticsSkill.onDataChanged -= OnSkillUpdate;
    }

    private void OnSkillUpdate(DB.TacticsSkillData data)
    {
        UpdateUI();
    }

    private void OnUpgradeCallback(object data)
    {
        if (_armySkillInfo == null)
            return;

        // The level is read after the server reply: level 1 means it was just activated, reaching
        // levelLimit means it is now at max, and anything else counts as a normal upgrade.
        if (TacticsPayload.Instance.GetSkillLevelById(_armySkillInfo.internalId) == 1)
            _labelUpgradeSuccess.text = Utils.XLAT("war_kings_secret_activated");
        else if (TacticsPayload.Instance.GetSkillLevelById(_armySkillInfo.internalId) >= _armySkillInfo.levelLimit)
            _labelUpgradeSuccess.text = Utils.XLAT("war_kings_secret_max_level");
        else
            _labelUpgradeSuccess.text = Utils.XLAT("war_kings_secret_upgraded");

        UpdateUI();
        
        StartCoroutine(ShowUpgradeSuccess());
    }

    /// <summary>
    /// The effect shows at once, can be tapped away after 1 second, and hides on its own after 3
    /// seconds in total.
    /// </summary>
    private IEnumerator ShowUpgradeSuccess()
    {
        _objSuccessEffect.SetActive(true);
        _canHideSuccess = false;
        yield return new WaitForSeconds(1);
        _canHideSuccess = true;
        yield return new WaitForSeconds(2);
        _objSuccessEffect.SetActive(false);
    }

    private string GetDescription()
    {
        if (_armySkillInfo != null)
            return _armySkillInfo.GetSkillLevelDescription();
        else
            return string.Empty;
    }

    private void OnGotoButtonClick()
    {
        if (_armySkillInfo == null)
            return;

        BuildingInfo buildingInfo = _armySkillInfo.GetRequireBuildingInfo();
        if (buildingInfo != null)
        {
            UI.UIManager.inst.cityCamera.UseBoundary = true;
            UI.UIManager.inst.CloseDlg(null);
            LPFocusBuilding focusBuilding = new LPFocusBuilding();
            // The building type is the localization id with "_name" removed, for example
            // "foo_name" becomes "foo"; it is wrapped in a LinkerPara and dispatched after the
            // dialog closes.
            focusBuilding.buildingType = buildingInfo.Building_LOC_ID.Replace("_name", string.Empty);
            focusBuilding.titleId = "id_upgrade";

            string content = JsonWriter.Serialize(focusBuilding);
            LinkerPara para = new LinkerPara();
            para.classname = "LPFocusBuilding";
            para.content = content;

            string serializeString = JsonWriter.Serialize(para);
            LinkerHub.Instance.Distribute(serializeString);
        }
    }

    private void UpdateArrow()
    {
        if (_armySkillInfoList == null)
            return;

        // The left arrow hides at index 0 and the right arrow at the last index; for example, with
        // 5 skills and index 4 only the left arrow shows, even though paging wraps around.
        NGUITools.SetActive(_leftArrow, _curIndex > 0);
        NGUITools.SetActive(_rightArrow, _curIndex != _armySkillInfoList.Count - 1);
    }

    private void UpdateUI()
    {
        if (_armySkillInfo == null)
            return;

        UpdateArrow();

        BuildingInfo requireBuilding = _armySkillInfo.GetRequireBuildingInfo();
        if (requireBuilding != null)
        {
            // The requirement counts as met when the highest built level reaches the required
            // level; for example, built level 3 against required level 5 shows it unmet.
            int buildingLv = CityManager.inst.GetHighestBuildingLevelFor(requireBuilding.Type);
            int requireLv = (int)_armySkillInfo.GetRequireBuildingLevel();
            string texturePath = "Prefab/UI/BuildingPrefab/ui_" + requireBuilding.Building_ImagePath + "_l1";
            _tacticsRequireBuilding.SetDetails(texturePath, "LV." + requireLv, Utils.XLAT(requireBuilding.Building_LOC_ID), buildingLv >= requireLv, true);
            _tacticsRequireBuilding.SetLabel(Utils.XLAT("construction_requirements_go_to"));
        }

        _tacticsSlot.SetData(-1, _armySkillInfo);

        _tacticsUpgradeSlot.SetData(_armySkillInfo.internalId);

        _labelTitle.text = _armySkillInfo.SkillName;
        _labelLockedStatus.text = string.Empty;
        _labelDescription.text = GetDescription();
        // Starts from the locked layout (button hidden, status shown); only an unlocked skill
        // below its level limit switches to the upgrade button.
        _buttonUpgrade.gameObject.SetActive(false);
        _labelLockedStatus.gameObject.SetActive(true);

        if (_armySkillInfo.IsSkillUnlocked())
        {
            if (TacticsPayload.Instance.GetSkillLevelById(_armySkillInfo.internalId) >= _armySkillInfo.levelLimit)
                _labelLockedStatus.text = Utils.XLAT("war_kings_secret_limitation_reached");
            else
            {
                _buttonUpgrade.gameObject.SetActive(true);
                _labelLockedStatus.gameObject.SetActive(false);

                // The button is shown but disabled when points fall short, so the player can still
                // see the cost.
                if (TacticsPayload.Instance.GetTacticsPoint() >= _armySkillInfo.GetUpgradeRequirePoint())
                    _buttonUpgrade.isEnabled = true;
                else
                    _buttonUpgrade.isEnabled = false;
            }
        }
        else
        {
            _labelLockedStatus.text = Utils.XLAT("war_kings_secret_unlock_building_level", "0", _armySkillInfo.GetRequireBuildingName(), "1", _armySkillInfo.GetRequireBuildingLevel());
        }

        // Level 0 shows the activate wording; any higher level shows the upgrade wording.
        if (TacticsPayload.Instance.GetSkillLevelById(_armySkillInfo.internalId) == 0)
            _labelButtonText.text = Utils.XLAT("war_kings_secret_activate_button");
        else
            _labelButtonText.text = Utils.XLAT("war_kings_secret_upgrade_button");

        // At full level, the cost slot, the building requirement and its header are hidden.
        bool isFull = _armySkillInfo.IsFullLevel();
        NGUITools.SetActive(_tacticsUpgradeSlot.gameObject, !isFull);
        NGUITools.SetActive(_tacticsRequireBuilding.gameObject, !isFull);
        NGUITools.SetActive(_objRequireHead, !isFull);
    }

    public void OnUpgradeClick()
    {
        if (_armySkillInfo == null)
            return;

        // Only sends the request; the UI refreshes when the reply or the skill data change
        // arrives.
        TacticsPayload.Instance.UpgradeTacticsSkill(_armySkillInfo.internalId);
    }

    public void OnNextClick()
    {
        if (_armySkillInfoList == null)
            return;

        _curIndex++;

        // Paging wraps in both directions; for example, Next at the last index goes to 0, and Prev
        // at 0 goes to Count - 1.
        if (_curIndex >= _armySkillInfoList.Count)
            _curIndex = 0;

        _armySkillInfo = _armySkillInfoList[_curIndex];
        UpdateUI();
    }

    public void OnPrevClick()
    {
        if (_armySkillInfoList == null)
            return;

        _curIndex--;

        if (_curIndex < 0)
            _curIndex = _armySkillInfoList.Count - 1;

        _armySkillInfo = _armySkillInfoList[_curIndex];
        UpdateUI();
    }

    public void OnHideSuccess()
    {
        if(_canHideSuccess)
            _objSuccessEffect.SetActive(false);
    }
}
