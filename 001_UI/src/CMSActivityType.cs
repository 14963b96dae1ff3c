/// <summary>
/// String type keys matched against CMSActivityData.type.
/// </summary>
public class CMSActivityType
{
    public const string FRAMEWORK_ACTIVITY = "activity";
    public const string ANNIVERSARY = "anniversary";
}
