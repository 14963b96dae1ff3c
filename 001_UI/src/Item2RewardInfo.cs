using UnityEngine;

/// <summary>
/// One item of a collected reward given by its picture or by its item id, and its count.
/// </summary>
public class Item2RewardInfo : MonoBehaviour
{
    public class Data
    {
        public string image;
        public long itemid;
        public double count;
    }

    public UITexture icon;
    public UILabel count;

    public void SetData(Data data)
    {
        string image = data.image;
        if (string.IsNullOrEmpty(image))
        {
            var item = ConfigManager.inst.DB_Items.GetItem(data.itemid);
            image = item != null ? item.ImagePath : null;
        }
        if (!string.IsNullOrEmpty(image))
            BuilderFactory.Instance.HandyBuild(icon, image);
        count.text = "+" + Utils.FormatThousands(((long)data.count).ToString());
    }
}
