/// <summary>The tabs of the boost list.</summary>
public enum BoostCategory
{
    general,
}
