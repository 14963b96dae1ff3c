using UnityEngine;

/// <summary>
/// One resource of a collected reward, flying to the resource bar: its kind and its amount.
/// </summary>
public class ResRewardsInfo : MonoBehaviour
{
    public enum ResType
    {
        Food,
        Wood,
        Silver,
        Ore,
        Steel,
        Coin,
    }

    public class Data
    {
        public ResType rt;
        public double count;
    }

    public UISprite icon;
    public UILabel count;

    public void SetData(Data data)
    {
        icon.spriteName = "icon_" + data.rt.ToString().ToLowerInvariant();
        count.text = "+" + Utils.FormatThousands(((long)data.count).ToString());
    }
}
