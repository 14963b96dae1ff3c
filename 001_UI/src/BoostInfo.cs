using UnityEngine;

/// <summary>
/// One boost line of a battle report side: the property's name, its value, and an arrow telling
/// whether it beats the other side's.
/// </summary>
public class BoostInfo : MonoBehaviour
{
    public class Data
    {
        public string id;
        public string name;
        public int pri;
        public double enhance;
        public bool isHigher;
        public bool showArrow;

        public Data()
        {
        }

        public Data(Data other)
        {
            id = other.id;
            name = other.name;
            pri = other.pri;
            enhance = other.enhance;
            isHigher = other.isHigher;
            showArrow = other.showArrow;
        }
    }

    public UILabel nameLabel;
    public UILabel valueLabel;
    public UISprite arrow;

    public void SeedData(Data data)
    {
        nameLabel.text = data.name;
        PropertyDefinition property = ConfigManager.inst.DB_Properties[data.id];
        valueLabel.text = property != null ? property.ConvertToDisplayString(data.enhance, true) : data.enhance.ToString();
        arrow.gameObject.SetActive(data.showArrow);
        arrow.spriteName = data.isHigher ? "arrow" : "arrow_down";
    }
}
