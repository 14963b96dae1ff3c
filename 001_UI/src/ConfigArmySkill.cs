/*
 * Describes army skills loaded from config and answers UI questions about them by combining three
 * sources: the skill's own row, the per-level rows in the skill level table, and the player's
 * current level from TacticsPayload. Most helpers find the row for the current or next level by
 * scanning the whole level list, then read that row's first required building. The table class
 * fills its dictionaries and an internalId-sorted list once in BuildDB.
 */
using System.Collections.Generic;
using System.Collections;

public class ArmySkillInfo {
  public long internalId;

  [Config(Name = "id")]
  public string id;

  [Config(Name = "skill_name")]
  public string skillName;

  [Config(Name = "level_limit")]
  public long levelLimit;

  [Config(Name = "skill_icon")]
  public string skillIcon;

  [Config(Name = "skill_picture")]
  public string skillPicture;

  [Config(Name = "army_type")]
  public string armyType;

  [Config(Name = "army_id")]
  public long armyId;

  [Config(Name = "troop_description")]
  public string troopDescription;

  [Config(Name = "rank_type")]
  public long rankType;

  [Config(Name = "rank_number")]
  public long rankNumber;

    public string SkillName {
        get {
            return Utils.XLAT(skillName);
        }
    }

    public string TroopDescription {
        get {
            return Utils.XLAT(troopDescription);
        }
    }

    public string IconPath {
        get {
            return "Texture/Unit/" + skillIcon;
        }
    }

    public string ImagePath {
        get {
            return "Texture/Unit/" + skillPicture;
        }
    }

    /// <summary>
    /// An armyId of zero or below marks a skill that is not tied to one unit.
    /// </summary>
    public bool IsForAll {
        get {
            return armyId <= 0;
        }
    }

    /// <summary>
    /// Returns "~" unless armyId is positive and the unit statistics table has a row for it; in
    /// that case the row's Troop_Tier is cast to int and rendered by Utils.GetRomaNumeralsBelowTen.
    /// </summary>
    public string GetNumber() {
        Unit_StatisticsInfo info = ConfigManager.inst.DB_Unit_Statistics.GetData(armyId);
        if(info != null) {
            if(armyId > 0) {
                return Utils.GetRomaNumeralsBelowTen((int)info.Troop_Tier);
            }
        }
        return "~";
    }

    /// <summary>
    /// True only on exact equality with levelLimit, so a stored level above the limit counts as not
    /// full.
    /// </summary>
    public bool IsFullLevel() {
        if (levelLimit == TacticsPayload.Instance.GetSkillLevelById(internalId)) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Checks only this skill's level 1 rows and only their first required building. The skill
    /// counts as unlocked when the city has a building of that type at or above the required value;
    /// for example, a requirement of 5 is met by a building at level 5 or higher.
    /// </summary>
    public bool IsSkillUnlocked() {
        var list = ConfigManager.inst.DB_ArmySkillLevel.GetInfoList();
        if (list != null) {
            for (int i = 0; i < list.Count; i++) {
                if (list[i].skillId == internalId && list[i].skillLevel == 1 && list[i].require != null && list[i].require.RequireBuildings().Count > 0) {
                    var buildingInfo = ConfigManager.inst.DB_Building.GetData(list[i].require.RequireBuildings()[0].internalID);
                    var buildingItem = CityManager.inst.GetBuildingFromType(buildingInfo.Type);
                    if(buildingItem != null && buildingItem.mLevel >= list[i].require.RequireBuildings()[0].value) {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Targets the next level: with the skill at level 2 it looks for the row with skillLevel 3. It
    /// returns the config of that row's first required building, or null when the row is missing or
    /// has no building requirement.
    /// </summary>
    public BuildingInfo GetRequireBuildingInfo() {
        var skillLevel = TacticsPayload.Instance.GetSkillLevelById(internalId);
        var list = ConfigManager.inst.DB_ArmySkillLevel.GetInfoList();
        if (list != null) {
            for (int i = 0; i < list.Count; i++) {
                if (list[i].skillId == internalId && list[i].skillLevel == skillLevel + 1 && list[i].require != null && list[i].require.RequireBuildings().Count > 0) {
                    var buildingInfo = ConfigManager.inst.DB_Building.GetData(list[i].require.RequireBuildings()[0].internalID);
                    return buildingInfo;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Uses the same next-level search as GetRequireBuildingInfo, but the loop keeps going when the
    /// building config is missing. The result is the localized Building_LOC_ID, or an empty string.
    /// </summary>
    public string GetRequireBuildingName() {
        var skillLevel = TacticsPayload.Instance.GetSkillLevelById(internalId);
        var list = ConfigManager.inst.DB_ArmySkillLevel.GetInfoList();
        if (list != null) {
            for (int i = 0; i < list.Count; i++) {
                if (list[i].skillId == internalId && list[i].skillLevel == skillLevel + 1 && list[i].require != null && list[i].require.RequireBuildings().Count > 0) {
                    var buildingInfo = ConfigManager.inst.DB_Building.GetData(list[i].require.RequireBuildings()[0].internalID);
                    if (buildingInfo != null) {
                        return Utils.XLAT(buildingInfo.Building_LOC_ID);
                    }
                }
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Returns the required level of the first building for the next skill level, or 0 when no such
    /// row or requirement exists.
    /// </summary>
    public long GetRequireBuildingLevel() {
        var skillLevel = TacticsPayload.Instance.GetSkillLevelById(internalId);
        var list = ConfigManager.inst.DB_ArmySkillLevel.GetInfoList();
        if (list != null) {
            for (int i = 0; i < list.Count; i++) {
                if (list[i].skillId == internalId && list[i].skillLevel == skillLevel + 1 && list[i].require != null && list[i].require.RequireBuildings().Count > 0) {
                    return list[i].require.RequireBuildings()[0].value;
                }
            }
        }
        return 0;
    }

    /// <summary>
    /// Uses the row for the current level, not the next one; the result is empty when no row
    /// matches that level.
    /// </summary>
    public string GetSkillLevelDescription() {
        var skillLevel = TacticsPayload.Instance.GetSkillLevelById(internalId);
        var list = ConfigManager.inst.DB_ArmySkillLevel.GetInfoList();
        if (list != null) {
            for (int i = 0; i < list.Count; i++) {
                if (list[i].skillId == internalId && list[i].skillLevel == skillLevel) {
                    return list[i].SkillDescription;
                }
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Reads the skill points needed to reach the next level from that level's row, and returns 0
    /// when the row does not exist. Unlike the building helpers, this match needs no requirement.
    /// </summary>
    public long GetUpgradeRequirePoint() {
        var skillLevel = TacticsPayload.Instance.GetSkillLevelById(internalId);
        var list = ConfigManager.inst.DB_ArmySkillLevel.GetInfoList();
        if (list != null) {
            for (int i = 0; i < list.Count; i++) {
                if (list[i].skillId == internalId && list[i].skillLevel == skillLevel + 1) {
                    return list[i].skillPointConsumption;
                }
            }
        }
        return 0;
    }
}

public class ConfigArmySkill {
    private Dictionary<string, ArmySkillInfo> _datas;
    private Dictionary<long, ArmySkillInfo> _dicByUniqueId;
    private List<ArmySkillInfo> _infoList = new List<ArmySkillInfo>();

    public void BuildDB(object res) {
        ConfigParse parse = new ConfigParse();
        parse.Parse<ArmySkillInfo, string>(res as Hashtable, "id", out _datas, out _dicByUniqueId);
        var enu = _datas.Values.GetEnumerator();
        while (enu.MoveNext()) {
            if (enu.Current == null) {
                continue;
            }
            if (!string.IsNullOrEmpty(enu.Current.id)) {
                _infoList.Add(enu.Current);
            }
        }
        _infoList.Sort(SortByID);
    }

    /// <summary>
    /// Keeps the dictionary and list objects and only empties them, so Get returns null after Clear
    /// instead of throwing.
    /// </summary>
    public void Clear() {
        if (_datas != null) {
            _datas.Clear();
        }
        if (_dicByUniqueId != null) {
            _dicByUniqueId.Clear();
        }
        if (_infoList != null) {
            _infoList.Clear();
        }
    }

    public List<ArmySkillInfo> GetInfoList() {
        return _infoList;
    }

    /// <summary>
    /// Exact, case-sensitive match on armyType. The result is a new list on each call and keeps the
    /// internalId order of _infoList.
    /// </summary>
    public List<ArmySkillInfo> GetInfoListByTabType(string tab) {
        List<ArmySkillInfo> tmpList = new List<ArmySkillInfo>();
        for (int i = 0; i < _infoList.Count; i++) {
            if(_infoList[i].armyType == tab) {
                tmpList.Add(_infoList[i]);
            }
        }
        return tmpList;
    }

    public ArmySkillInfo Get(long interalId) {
        if(_dicByUniqueId.ContainsKey(interalId)) {
            return _dicByUniqueId[interalId];
        }
        return null;
    }

    public ArmySkillInfo Get(string id) {
        if (_datas.ContainsKey(id)) {
            return _datas[id];
        }
        return null;
    }

    public int SortByID(ArmySkillInfo a, ArmySkillInfo b) {
        return a.internalId.CompareTo(b.internalId);
    }

}
