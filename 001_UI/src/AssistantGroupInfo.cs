/// <summary>A right tab (group) row of the tutorial helper's assistant tables.</summary>
public class AssistantGroupInfo {
  public long internalId;

  [Config(Name = "id")]
  public string id;

  [Config(Name = "loc_key")]
  public string locKey;

  /// <summary>The top tab (AssistantTypeInfo.internalId) it is under.</summary>
  [Config(Name = "type_id")]
  public long typeId;
}
