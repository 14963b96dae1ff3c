using UnityEngine;

/// <summary>A row of a building's stats table: a first column's text and two numbers.</summary>
public class BuildInfoResourceStatItem : MonoBehaviour
{
    public UILabel mName;
    public UILabel mValue1;
    public UILabel mValue2;

    public void SetDetails(string name, int value1, long value2)
    {
        mName.text = name;
        mValue1.text = Utils.FormatThousands(value1.ToString());
        mValue2.text = Utils.FormatThousands(value2.ToString());
    }
}
