using System.Collections;
using DB;

/// <summary>
/// What one hero recruit gave: the reward's type ("hero" or an item), the hero or item and how many.
/// </summary>
public class HeroRecruitPayloadData
{
    public string type = string.Empty;
    public long heroId;
    public long itemId;
    public int num;

    public void Decode(Hashtable data)
    {
        if (data == null)
            return;
        DatabaseTools.UpdateData(data, "type", ref type);
        DatabaseTools.UpdateData(data, "hero_id", ref heroId);
        DatabaseTools.UpdateData(data, "item_id", ref itemId);
        DatabaseTools.UpdateData(data, "num", ref num);
    }

    public bool IsHero
    {
        get { return type == "hero"; }
    }
}
