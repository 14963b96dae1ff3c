/*
 * Holds the per-level rows of army skills, each with requirements, a point cost, description
 * fields and values, and builds their localized description text. A row's description pulls the
 * next level's values through GetBySkillIdAndLevel on the shared table, so the table must be built
 * before any description is read. The table keeps a list sorted by internalId and answers lookups
 * by key, by skill, and by skill and level.
 */
using System.Collections.Generic;
using System.Collections;
using System;

public class ArmySkillLevelInfo {
  public long internalId;

  [Config(Name = "id")]
  public string id;

  [Config(Name = "skill_id")]
  public long skillId;

  [Config(Name = "skill_level")]
  public long skillLevel;

  /// <summary>
  /// Parsed by the custom Requirements type rather than as a plain column; ArmySkillInfo reads the
  /// first required building from it.
  /// </summary>
  [Config(Name = "Requirements", CustomParse = true, CustomType = typeof(Requirements))]
  public Requirements require;

  [Config(Name = "skill_point_consumption")]
  public long skillPointConsumption;

  [Config(Name = "skill_description")]
  public string skillDescription;

  [Config(Name = "skill_description_field_1")]
  public string skillDescriptionField1;

  [Config(Name = "skill_description_field_2")]
  public string skillDescriptionField2;

  [Config(Name = "skill_description_field_3")]
  public string skillDescriptionField3;

  [Config(Name = "skill_description_value_1")]
  public float skillDescriptionValue1;

  [Config(Name = "skill_description_value_2")]
  public float skillDescriptionValue2;

  [Config(Name = "power")]
  public long power;

  [Config(Name = "benefit_score")]
  public long benefitScore;

  [Config(Name = "Benefits", CustomParse = true, CustomType = typeof(Benefits))]
  public Benefits benefits;

    /// <summary>
    /// Fills placeholders "0" to "6" with the three localized fields and with the current and
    /// next-level values as percentages. A value of 0.5 becomes "50%", and a missing next level
    /// gives "0%". An empty description key returns an empty string before any lookups run.
    /// </summary>
    public string SkillDescription {
        get {
            if (string.IsNullOrEmpty(skillDescription))
                return string.Empty;
            return Utils.XLAT(skillDescription, new object[] { 
                "0", SkillDescriptionField1, 
                "1", (skillDescriptionValue1 * 100f) + "%",
                "2", SkillDescriptionField2, 
                "3", (skillDescriptionValue2 * 100f) + "%", 
                "4", SkillDescriptionField3, 
                "5", (_nextSkillDescriptionValue1 * 100f) + "%", 
                "6", (_nextSkillDescriptionValue2 * 100f) + "%" });
        }
    }

    /// <summary>
    /// Each read scans the full level list for skillId and skillLevel + 1, and returns 0 when no
    /// such row exists.
    /// </summary>
    protected float _nextSkillDescriptionValue1 {
        get {
            var next = ConfigManager.inst.DB_ArmySkillLevel.GetBySkillIdAndLevel(skillId, skillLevel + 1);
            if(next != null) {
                return next.skillDescriptionValue1;
            }
            return 0;
        }
    }

    protected float _nextSkillDescriptionValue2 {
        get {
            var next = ConfigManager.inst.DB_ArmySkillLevel.GetBySkillIdAndLevel(skillId, skillLevel + 1);
            if (next != null) {
                return next.skillDescriptionValue2;
            }
            return 0;
        }
    }

    /// <summary>
    /// An empty key yields an empty string, so the matching placeholder is filled with nothing
    /// rather than with a translated key.
    /// </summary>
    public string SkillDescriptionField1 {
        get {
            if (string.IsNullOrEmpty(skillDescriptionField1))
                return string.Empty;
            return Utils.XLAT(skillDescriptionField1);
        }
    }

    public string SkillDescriptionField2 {
        get {
            if (string.IsNullOrEmpty(skillDescriptionField2))
                return string.Empty;
            return Utils.XLAT(skillDescriptionField2);
        }
    }

    public string SkillDescriptionField3 {
        get {
            if (string.IsNullOrEmpty(skillDescriptionField3))
                return string.Empty;
            return Utils.XLAT(skillDescriptionField3);
        }
    }
}

public class ConfigArmySkillLevel {
    private Dictionary<string, ArmySkillLevelInfo> _datas;
    private Dictionary<long, ArmySkillLevelInfo> _dicByUniqueId;
    private List<ArmySkillLevelInfo> _infoList = new List<ArmySkillLevelInfo>();

    /// <summary>
    /// Appends to _infoList, so Clear should run before building again; rows with an empty id are
    /// kept only in the dictionaries.
    /// </summary>
    public void BuildDB(object res) {
        ConfigParse parse = new ConfigParse();
        parse.Parse<ArmySkillLevelInfo, string>(res as Hashtable, "id", out _datas, out _dicByUniqueId);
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

    public List<ArmySkillLevelInfo> GetInfoList() {
        return _infoList;
    }

    /// <summary>
    /// Returns a new list of the skill's rows ordered by skillLevel; for example, levels 3, 1, 2
    /// come back as 1, 2, 3.
    /// </summary>
    public List<ArmySkillLevelInfo> GetInfoListBySkillId(long skillId) {
        List<ArmySkillLevelInfo> tmpList = new List<ArmySkillLevelInfo>();
        for (int i = 0; i < _infoList.Count; i++) {
            if (_infoList[i].skillId == skillId) {
                tmpList.Add(_infoList[i]);
            }
        }
        tmpList.Sort((a, b) => {
            return a.skillLevel.CompareTo(b.skillLevel);
        });
        return tmpList;
    }

    public ArmySkillLevelInfo Get(long interalId) {
        if (_dicByUniqueId.ContainsKey(interalId)) {
            return _dicByUniqueId[interalId];
        }
        return null;
    }

    public ArmySkillLevelInfo Get(string id) {
        if (_datas.ContainsKey(id)) {
            return _datas[id];
        }
        return null;
    }

    /// <summary>
    /// Linear scan in internalId order: if two rows share the same skill and level, the first one
    /// wins, and null means no row matched.
    /// </summary>
    public ArmySkillLevelInfo GetBySkillIdAndLevel(long skillId, long level) {
        for (int i = 0; i < _infoList.Count; i++) {
            if (_infoList[i].skillId == skillId && _infoList[i].skillLevel == level) {
                return _infoList[i];
            }
        }
        return null;
    }

    public int SortByID(ArmySkillLevelInfo a, ArmySkillLevelInfo b) {
        return a.internalId.CompareTo(b.internalId);
    }
}
