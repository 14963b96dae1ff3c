using System.Collections.Generic;

/// <summary>
/// A mail's attachment as the server sends it: item id -> count.
/// </summary>
public class RewardData
{
    public Dictionary<string, int> item;
}
