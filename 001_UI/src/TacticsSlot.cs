/*
 * Renders one tactics skill in the grid: image, frame, name, description, troop level, lock state
 * and a colour-coded level counter. A click opens the upgrade dialog for that skill. The slot
 * redraws itself on building upgrades and on skill data changes, since either can change its
 * unlock state or level.
 */
using UnityEngine;
using UI;
using DB;

public class TacticsSlot : TemplateBaseUI
{
    [SerializeField] UITexture _texture;
    [SerializeField] UITexture _textureFrame;
    [SerializeField] UILabel _labelDescription;
    [SerializeField] UILabel _labelSkillName;
    [SerializeField] UILabel _labelSkillLevel;
    [SerializeField] UILabel _labelArmyLevel;
    [SerializeField] GameObject _objLockedStatus;

    ArmySkillInfo _armySkillInfo;

    public override void SetData(int index, object data)
    {
        base.SetData(index, data);
        _armySkillInfo = data as ArmySkillInfo;

        // Handlers are removed before being added, so a slot rebound to new data keeps one
        // subscription per event rather than one per SetData call.
        RemoveEventHandler();
        AddEventHandler();
        UpdateUI();
    }

    public override void ClearData()
    {
        // Only unsubscribes; the cached skill info is kept.
        RemoveEventHandler();
    }

    public override void OnClick()
    {
        if (_armySkillInfo == null)
        {
            return;
        }

        UIManager.inst.OpenDlg("Tactics/TacticsUpgradeDlg",
           new TacticsUpgradeDlg.Parameter() {skillId = _armySkillInfo.internalId},
           true, true, true);
    }

    #region Event Handler
    void AddEventHandler()
    {
        CityManager.inst.onUpgradeBuilding += OnBuildingUpdate;
        DBManager.inst.DB_TacticsSkill.onDataChanged += OnSkillUpdate;
    }

    void RemoveEventHandler()
    {
        CityManager.inst.onUpgradeBuilding -= OnBuildingUpdate;
        DBManager.inst.DB_TacticsSkill.onDataChanged -= OnSkillUpdate;
    }

    void OnBuildingUpdate(CityManager.BuildingItem item, bool hasJob)
    {
        UpdateUI();
    }

    void OnSkillUpdate(TacticsSkillData data)
    {
        UpdateUI();
    }
    #endregion

	void UpdateUI()
	{
		if (_armySkillInfo == null)
		{
			return;
		}
        
		BuilderFactory.Instance.HandyBuild(_texture, Index==-1?_armySkillInfo.ImagePath:_armySkillInfo.IconPath, null, true, false);
			
        if (_textureFrame)
        {
            if (_armySkillInfo.IsForAll)
            {
                BuilderFactory.Instance.HandyBuild(_textureFrame, "Texture/ArmySkill/bg_tactics_hight_book", null, true, true);
            }
            else
            {
                BuilderFactory.Instance.HandyBuild(_textureFrame, "Texture/ArmySkill/bg_tactics_book", null, true, true);
            }   
        }
        _labelDescription.text = _armySkillInfo.TroopDescription;
        _labelSkillName.text = _armySkillInfo.SkillName;
        _labelArmyLevel.text = _armySkillInfo.GetNumber();
        // The troop level row is hidden for skills flagged IsForAll.
        _labelArmyLevel.transform.parent.gameObject.SetActive(!_armySkillInfo.IsForAll);

        bool unlock = TacticsPayload.Instance.IsSkillUnlocked(_armySkillInfo.internalId);
        NGUITools.SetActive(_objLockedStatus, !unlock);
        if (unlock)
        {
            GreyUtility.Normal(gameObject);
        }
        else
        {
            // Greys the whole slot and both labels for a locked skill. The level colour chosen
            // below then overrides the level label, so a locked skill above level 0 still shows
            // green or orange.
            GreyUtility.Grey(gameObject);
            _labelSkillLevel.color = _labelSkillName.color = ColorConstant.Grey;
            _labelSkillLevel.effectColor = _labelSkillName.effectColor = ColorConstant.Grey;
        }

        long currentLevel = TacticsPayload.Instance.GetSkillLevelById(_armySkillInfo.internalId);
        // Shows the localized level tag, then current/limit; e.g. level 3 of a 10-level skill
        // reads as tag: 3/10.
        _labelSkillLevel.text = string.Format("{2}: {0}/{1}", currentLevel, _armySkillInfo.levelLimit, Utils.XLAT("id_lv"));
        // Grey at level 0, green at full level, orange in between.
        if (currentLevel <= 0)
        {
            _labelSkillLevel.color = ColorConstant.Grey;
            _labelSkillLevel.effectColor = ColorConstant.Grey;
        }
        else if (_armySkillInfo.IsFullLevel())
        {
            _labelSkillLevel.color = ColorConstant.Green;
            _labelSkillLevel.effectColor = ColorConstant.Green;
        }
        else
        {
            _labelSkillLevel.color = ColorConstant.Orange;
            _labelSkillLevel.effectColor = ColorConstant.Orange;
        }
    }
}
