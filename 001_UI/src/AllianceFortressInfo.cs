using UnityEngine;

/// <summary>
/// The header of the fortress detail dialog: where the fortress stands and its state.
/// </summary>
public class AllianceFortressInfo : MonoBehaviour
{
    [SerializeField]
    private UILabel _labelCoordinate;
    [SerializeField]
    private UILabel _labelState;

    public void SeedData(Coordinate location, DB.AllianceFortressData data)
    {
        _labelCoordinate.text = string.Format("K:{0} X:{1} Y:{2}", location.K, location.X, location.Y);
        _labelState.text = Utils.XLAT("alliance_fort_state_" + data.State);
    }

    public void Clear()
    {
        _labelCoordinate.text = string.Empty;
        _labelState.text = string.Empty;
    }
}
