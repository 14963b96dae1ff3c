using System.Collections;

/// <summary>
/// The size of each building picture ("stronghold_l3"...), from TextAsset/Config/city_building_dims
/// ({"&lt;mesh name&gt;": [width, height]}); an unknown picture has size 0 x 0.
/// </summary>
public static class CityBuildingDims
{
    const string PATH = "TextAsset/Config/city_building_dims";

    static Hashtable _dims;

    public static void Get(string meshName, out int width, out int height)
    {
        width = 0;
        height = 0;
        if (_dims == null)
        {
            UnityEngine.TextAsset text = AssetManager.Instance.HandyLoad(PATH, typeof(UnityEngine.TextAsset)) as UnityEngine.TextAsset;
            _dims = (text == null ? null : Utils.Json2Object(text.text, true) as Hashtable) ?? new Hashtable();
        }
        ArrayList size = meshName == null ? null : _dims[meshName] as ArrayList;
        if (size == null || size.Count < 2)
            return;
        width = System.Convert.ToInt32(size[0], System.Globalization.CultureInfo.InvariantCulture);
        height = System.Convert.ToInt32(size[1], System.Globalization.CultureInfo.InvariantCulture);
    }
}
