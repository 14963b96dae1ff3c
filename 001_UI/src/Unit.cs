/// <summary>
/// A group of troops of one kind in a march: the troop type, its tier and how many.
/// </summary>
public class Unit
{
    public string Type;
    public int Tier;
    public int Count;

    public Unit(string type, int tier, int count)
    {
        Type = type;
        Tier = tier;
        Count = count;
    }
}
