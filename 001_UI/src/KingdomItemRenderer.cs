using UnityEngine;

/// <summary>
/// One kingdom taking part in the kingdom war, in the war dialog's list.
/// </summary>
public class KingdomItemRenderer : MonoBehaviour
{
    public UILabel kingdomLabel;

    private KingdomWarActivityData.KingdomInfo _info;

    public void SetData(KingdomWarActivityData.KingdomInfo info)
    {
        _info = info;
        kingdomLabel.text = Utils.XLAT("id_kingdom_number", "0", info.worldId);
    }

    public void Clear()
    {
        _info = null;
        kingdomLabel.text = string.Empty;
    }
}
