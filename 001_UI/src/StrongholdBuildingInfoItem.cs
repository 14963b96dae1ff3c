using UnityEngine;

/// <summary>A row of the city's building list: a building's name and level.</summary>
public class StrongholdBuildingInfoItem : MonoBehaviour
{
    public UILabel mName;
    public UILabel mLevel;

    public void SetDetails(string name, long level)
    {
        mName.text = name;
        mLevel.text = level.ToString();
    }
}
