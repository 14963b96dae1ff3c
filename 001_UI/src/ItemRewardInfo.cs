using UnityEngine;

/// <summary>
/// One item of a collected reward, flying to the bag: its picture and its count.
/// </summary>
public class ItemRewardInfo : MonoBehaviour
{
    public class Data
    {
        public string icon;
        public double count;
    }

    public UITexture icon;
    public UILabel count;

    public void SetData(Data data)
    {
        BuilderFactory.Instance.HandyBuild(icon, data.icon);
        count.text = "+" + Utils.FormatThousands(((long)data.count).ToString());
    }
}
