/// <summary>
/// A parliament position (table "parliament", id = the position number, also the type of the
/// hero artifacts it wields): its name, title image and display order.
/// </summary>
public class ParliamentInfo : BaseInfo
{
    [Config(Name = "name")]
    public string name;
    [Config(Name = "title_image")]
    public string titleImage;
    [Config(Name = "priority")]
    public int priority;

    public string id { get { return ID; } }

    public string Name { get { return Utils.XLAT(name); } }

    public string TitleImagePath { get { return "Texture/HeroCard/" + titleImage; } }

    /// <summary>The position's number (its ID).</summary>
    public int GetPosition()
    {
        int position;
        int.TryParse(ID, out position);
        return position;
    }
}
