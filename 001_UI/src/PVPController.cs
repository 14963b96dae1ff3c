using UnityEngine;

/// <summary>
/// What the player does on the kingdom map: a touch on a tile selects it (CurTile), which the
/// actions on "the current tile" act on; CloseCircle drops the selection.
/// </summary>
public class PVPController : MonoBehaviour
{
    public TileData CurTile { get; private set; }

    public void SelectTile(Coordinate location)
    {
        CurTile = PVPMapData.MapData.GetReferenceAt(location);
    }

    public void CloseCircle()
    {
        CurTile = null;
    }

    /// <summary>
    /// Sends troops to the current tile (an alliance fortress): the march dialog opens on it;
    /// isAcMarch marks an alliance-center march.
    /// </summary>
    public void ReinforceCurTile(bool isAcMarch)
    {
        if (CurTile == null)
            return;
        UI.UIManager.inst.OpenDlg("MarchAllocDlg", new MarchAllocDlg.Parameter
        {
            location = CurTile.Location,
            marchType = MarchAllocDlg.MarchType.fortressReinforce,
            isAcMarch = isAcMarch
        }, true, true, true);
    }

    /// <summary>Back from the alliance war: the teleport overlay opens at the player's city.</summary>
    public void AllianceWarBackTeleport()
    {
        PVPSystem.Instance.Map.EnterTeleportMode(TeleportMode.ALLIANCE_WAR_BACK_TELEPORT, PlayerData.inst.playerCityData.cityLocation, 0, PlayerData.inst.playerCityData);
    }

    /// <summary>Into the Alliance 1v1 map: the view lands on the player's landing place.</summary>
    public void Alliance1v1Teleport(Coordinate location)
    {
        PVPSystem.Instance.Map.GotoLocation(location, false);
    }
}
