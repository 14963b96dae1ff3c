/*
 * Describes skill point rows, whose string id is read as a number, with requirement, item and
 * resource cost columns. It stores them in a table sorted by that numeric value. Point turns the
 * id into the number that both the sort and callers use, and Clone gives an independent copy of a
 * row.
 */
using System.Collections.Generic;
using System.Collections;

public class ArmySkillPointsInfo  {
  public long internalId;

  [Config(Name = "id")]
  public string id;

  [Config(Name = "req_id_1")]
  public int req_id_1;

  [Config(Name = "req_value_1")]
  public int req_value_1;

  [Config(Name = "item_id_1")]
  public int item_id_1;

  [Config(Name = "item_value_1")]
  public int item_value_1;

  [Config(Name = "wood")]
  public long wood;

  [Config(Name = "food")]
  public long food;

  [Config(Name = "ore")]
  public long ore;

  [Config(Name = "silver")]
  public long silver;

  [Config(Name = "refining_time")]
  public long refining_time;

    public const string LIGHT_WAND_EFFECT = "light_wand";
    public const string DARK_WAND_EFFECT = "dark_wand";

    public string NormalArtifactFramePath {
        get {
            return "Texture/Equipment/frame_equipment_5";
        }
    }

  public string TimeLimitedArtifactFramePath {
    get {
      return "Texture/Equipment/frame_equipment_3";
    }
  }

  public string TimeLimitedArtifactFrameIcon {
    get {
      return "frame_equipment_3";
    }
  }

  /// <summary>
  /// Parses id as a long on each read; a non-numeric or empty id gives 0, because TryParse sets its
  /// output to 0 on failure.
  /// </summary>
  public long Point {
        get {
            long p = 0;
            long.TryParse(id, out p);
            return p;
        }
    }

    /// <summary>
    /// Copies all eleven instance fields into a new object; the constants are static and need no
    /// copy.
    /// </summary>
    public ArmySkillPointsInfo Clone() {
        return new ArmySkillPointsInfo {
            internalId = this.internalId,
            id = this.id,
            req_id_1 = this.req_id_1,
            req_value_1 = this.req_value_1,
            item_id_1 = this.item_id_1,
            item_value_1 = this.item_value_1,
            wood = this.wood,
            food = this.food,
            ore = this.ore,
            silver = this.silver,
            refining_time = this.refining_time
        };
    }
}

public class ConfigArmySkillPoints {
    private Dictionary<string, ArmySkillPointsInfo> datas;
    private Dictionary<long, ArmySkillPointsInfo> dicByUniqueId;
    private List<ArmySkillPointsInfo> _infoList = new List<ArmySkillPointsInfo>();

    /// <summary>
    /// Appends to _infoList on every call; rows with an empty id are left out of the list but kept
    /// in the dictionaries.
    /// </summary>
    public void BuildDB(object res) {
        ConfigParse parse = new ConfigParse();
        parse.Parse<ArmySkillPointsInfo, string>(res as Hashtable, "id", out datas, out dicByUniqueId);
        var enu = datas.Values.GetEnumerator();
        while(enu.MoveNext()) {
            if(enu.Current == null) {
                continue;
            }
            if(!string.IsNullOrEmpty(enu.Current.id)) {
                _infoList.Add(enu.Current);
            }
        }
        // Sorts in numeric order, not string order: ids "9" and "10" sort as 9 then 10, whereas
        // ordinal string comparison would put "10" first. Rows with ids that cannot be parsed all
        // sort as 0.
        _infoList.Sort(SortByPoint);
    }

    public List<ArmySkillPointsInfo> GetInfoList() {
        return _infoList;
    }

    public ArmySkillPointsInfo Get(long interalId) {
        if(dicByUniqueId.ContainsKey(interalId)) {
            return dicByUniqueId[interalId];
        }
        return null;
    }

    public ArmySkillPointsInfo Get(string id) {
        if (datas.ContainsKey(id)) {
            return datas[id];
        }
        return null;
    }

    public int SortByPoint(ArmySkillPointsInfo a, ArmySkillPointsInfo b) {
        return a.Point.CompareTo(b.Point);
    }
}
