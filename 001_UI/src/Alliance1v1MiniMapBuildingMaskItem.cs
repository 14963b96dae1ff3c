/*
 * A minimap building marker. SetData loads the building's small image and hands the info to its
 * banner. A click moves the map to the building's X and Y in the entered world and closes the top
 * popup. ClearData stops the banner's per-second redraws.
 */
using UnityEngine;
using UI;

public class Alliance1v1MiniMapBuildingMaskItem : MonoBehaviour
{
    public UITexture TexBuilding;
    public Alliance1v1MiniMapBuildingBanner BuildingBanner;

    private Alliance1v1BuildingsInfo _buildingInfo;

    public void SetData(Alliance1v1BuildingsInfo info)
    {
        _buildingInfo = info;
        
        BuilderFactory.Instance.HandyBuild(TexBuilding, _buildingInfo.SmallImagePath, null, true, true, string.Empty);

        BuildingBanner.SetData(_buildingInfo);
    }

    public void ClearData()
    {
        BuildingBanner.ClearData();
    }

    public void OnClicked()
    {
        // This reads _buildingInfo, so SetData must have run before a click.
        Coordinate coordinate = new Coordinate(Alliance1v1MapManager.Instance.EnterWorldID, _buildingInfo.coordinateX, _buildingInfo.coordinateY);
        PVPSystem.Instance.Map.GotoLocation(coordinate, false);

        UIManager.inst.CloseTopPopup(null);
    }
}
