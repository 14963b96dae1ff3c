using System.Collections.Generic;

/// <summary>
/// An entry of the tutorial helper: what it counts (formula) and where its button goes
/// (gotoType, para1 = panel path, para2 = whether a parameter object of TypeClass is built).
/// </summary>
public class AssistantMainInfo {
  public long internalId;

  [Config(Name = "id")]
  public string id;

  [Config(Name = "loc_key")]
  public string locKey;

  /// <summary>The sort row (AssistantSortInfo.internalId) it is listed under.</summary>
  [Config(Name = "sort_id")]
  public long sortId;

  [Config(Name = "formula")]
  public string formula;

  [Config(Name = "goto_type")]
  public string gotoType;

  [Config(Name = "para_1")]
  public string para1;

  [Config(Name = "para_2")]
  public string para2;

  [Config(Name = "game_mode")]
  public string GameMode;

  [Config(Name = "type_class")]
  public string TypeClass;

  /// <summary>Field name -> value of the TypeClass object, "name:value" pairs separated by ';'.</summary>
  [Config(Name = "guide_param")]
  public string guideParam;

  public string LocName {
    get {
      return Utils.XLAT(locKey);
    }
  }

  public Dictionary<string, string> GuideParamDict {
    get {
      Dictionary<string, string> dict = new Dictionary<string, string>();
      if (string.IsNullOrEmpty(guideParam)) {
        return dict;
      }
      foreach (string pair in guideParam.Split(';')) {
        int index = pair.IndexOf(':');
        if (index > 0) {
          dict[pair.Substring(0, index)] = pair.Substring(index + 1);
        }
      }
      return dict;
    }
  }
}
