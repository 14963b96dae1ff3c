/*
 * Turns one tutorial step's config table into a TutorialData. Decode reads each key through three
 * helpers that fall back to a default when the table or the key is missing, so a step needs only
 * the keys it uses.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// One tutorial step ("group.step" name): an NPC speaking (npcText, npcImage) or a click on the
/// object at path parent, with the arrow, the pulsing mask and the click area placed over it, and
/// where the city camera goes first.
/// </summary>
public class TutorialData
{
    public string name;
    public string parent;
    public TutorialDialog.Mode mode = TutorialDialog.Mode.NPC;
    public bool lockClick;
    public string npcImage;
    public string npcText;
    public Vector3 arrowPos = Vector3.zero;
    public Quaternion arrowRot = Quaternion.identity;
    public Vector3 arrowScale = Vector3.one;
    public Vector2 maskSize = Vector2.zero;
    public Vector3 ctPos = Vector3.zero;
    public Vector2 ctSize = Vector2.zero;
    public bool ignoreCamera;
    public bool isMiniMapCamera;
    public float smoothTime;
    public float cityCameraZoom = 1f;
    public Vector3 cameraPos = Vector3.zero;

    public static TutorialData Decode(string name, Hashtable ht)
    {
        TutorialData data = new TutorialData();
        data.name = name;
        data.parent = GetString(ht, "parent");
        // Only the exact text CLICK selects click mode; any other value, or a missing one, gives
        // an NPC step.
        data.mode = GetString(ht, "mode") == "CLICK" ? TutorialDialog.Mode.CLICK : TutorialDialog.Mode.NPC;
        // A bool true or any nonzero number turns the flag on; false, 0 or a missing key leaves it
        // off.
        data.lockClick = GetFloat(ht, "lockClick", 0) != 0;
        data.npcImage = GetString(ht, "npcImage");
        data.npcText = GetString(ht, "npcText");
        data.arrowPos = GetVector(ht, "arrowPos", Vector3.zero);
        // The rotation is stored as Euler angles in degrees, e.g. [0, 0, 90] turns the arrow a
        // quarter turn about z.
        data.arrowRot = Quaternion.Euler(GetVector(ht, "arrowRot", Vector3.zero));
        data.arrowScale = GetVector(ht, "arrowScale", Vector3.one);
        // The Vector2 fields keep x and y of the vector read; the third value is dropped.
        data.maskSize = GetVector(ht, "maskSize", Vector3.zero);
        data.ctPos = GetVector(ht, "ctPos", Vector3.zero);
        data.ctSize = GetVector(ht, "ctSize", Vector3.zero);
        data.ignoreCamera = GetFloat(ht, "ignoreCamera", 0) != 0;
        data.isMiniMapCamera = GetFloat(ht, "isMiniMapCamera", 0) != 0;
        data.smoothTime = GetFloat(ht, "smoothTime", 0);
        data.cityCameraZoom = GetFloat(ht, "cityCameraZoom", 1);
        data.cameraPos = GetVector(ht, "cameraPos", Vector3.zero);
        return data;
    }

    static string GetString(Hashtable ht, string key)
    {
        return ht != null && ht[key] != null ? ht[key].ToString() : null;
    }

    static float GetFloat(Hashtable ht, string key, float defaultValue)
    {
        // Bools become 1 or 0. Other values are parsed as text with the invariant culture, so 0.5
        // reads the same under any device locale, and unparsable text gives defaultValue.
        object value = ht == null ? null : ht[key];
        if (value is bool)
            return (bool)value ? 1 : 0;
        float result;
        return value != null && float.TryParse(value.ToString(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out result) ? result : defaultValue;
    }

    static Vector3 GetVector(Hashtable ht, string key, Vector3 defaultValue)
    {
        ArrayList list = ht == null ? null : ht[key] as ArrayList;
        if (list == null)
            return defaultValue;
        float[] v = new float[3];
        // Reads at most three components: a list [10, 20] gives (10, 20, 0), and a component that
        // fails to parse is 0.
        for (int i = 0; i < 3 && i < list.Count; i++)
            float.TryParse(list[i].ToString(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out v[i]);
        return new Vector3(v[0], v[1], v[2]);
    }
}
