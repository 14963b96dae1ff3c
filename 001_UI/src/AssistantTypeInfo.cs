/// <summary>A top tab (type) row of the tutorial helper's assistant tables.</summary>
public class AssistantTypeInfo {
  public long internalId;

  [Config(Name = "id")]
  public string id;

  [Config(Name = "loc_key")]
  public string locKey;
}
