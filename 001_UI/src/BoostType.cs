/// <summary>The kinds of boost items (the item's type names them).</summary>
public enum BoostType
{
    gatherspeed,
}
