/*
 * Row for one troop in the fortress troop list, showing a 1-based index, a name and the troop
 * count from DemonCastleDetailData.
 */
using UnityEngine;

public class DemonInvasionTroopComponent : MonoBehaviour
{
    [SerializeField]
    private UILabel _labelIndex;
    [SerializeField]
    private UILabel _labelPlayerName;
    [SerializeField]
    private UILabel _labelPlayerTroop;

    [SerializeField]
    private UIButton _buttonHistory;
    [SerializeField]
    private UIButton _buttonSwap;

    [SerializeField]
    private GameObject _goDragon;

    private DemonCastleDetailData _detailData;

    public void SetData(int index, DemonCastleDetailData data)
    {
        _detailData = data;
        
        // SetData receives a zero-based index, so 0 shows as 1.
        _labelIndex.text = (index + 1).ToString();
        // The name is prefixed with the local player's alliance acronym in parentheses, e.g.
        // "(ABC)name"; with no alliance or an empty acronym it is the bare name.
        string allianceName = PlayerData.inst.allianceData != null ? PlayerData.inst.allianceData.allianceAcronym : string.Empty;
        _labelPlayerName.text = !string.IsNullOrEmpty(allianceName) ? string.Format("({0}){1}", allianceName, _detailData.name):_detailData.name;
        _labelPlayerTroop.text = Utils.XLAT("id_troops") + _detailData.TroopCount;
    }

    public void OnHistory()
    {
        Debug.LogError("history");
    }

    public void OnSwap()
    {
        Debug.LogError("swap");
    }
}
