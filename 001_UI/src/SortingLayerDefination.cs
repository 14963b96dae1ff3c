/*
 * Central table of Unity sorting layer IDs. It resolves the project's fixed layers ("Default",
 * "Layer0" to "Layer31", "March" and "HUD") by name once, in static initializers. It then exposes
 * role names for the city scene, the map tiles and map units as aliases of those IDs, so several
 * roles can share one layer. Which role draws above which depends on the order of these layers in
 * the project's sorting layer list, not on their names or numbers. RenderUtils and the tile and
 * march creators read these fields instead of looking layers up by name.
 */
using UnityEngine;

public static class SortingLayerDefination
{
    // 固定layer
    private static readonly int _Default = SortingLayer.NameToID("Default");
    private static readonly int _Layer0 = SortingLayer.NameToID("Layer0");
    private static readonly int _Layer1 = SortingLayer.NameToID("Layer1");
    private static readonly int _Layer2 = SortingLayer.NameToID("Layer2");
    private static readonly int _Layer3 = SortingLayer.NameToID("Layer3");
    private static readonly int _Layer4 = SortingLayer.NameToID("Layer4");
    private static readonly int _Layer5 = SortingLayer.NameToID("Layer5");
    private static readonly int _Layer6 = SortingLayer.NameToID("Layer6");
    private static readonly int _Layer7 = SortingLayer.NameToID("Layer7");
    private static readonly int _Layer8 = SortingLayer.NameToID("Layer8");
    private static readonly int _Layer9 = SortingLayer.NameToID("Layer9");
    private static readonly int _Layer10 = SortingLayer.NameToID("Layer10");
    private static readonly int _Layer11 = SortingLayer.NameToID("Layer11");
    private static readonly int _Layer12 = SortingLayer.NameToID("Layer12");
    private static readonly int _Layer13 = SortingLayer.NameToID("Layer13");
    private static readonly int _Layer14 = SortingLayer.NameToID("Layer14");
    private static readonly int _Layer15 = SortingLayer.NameToID("Layer15");
    private static readonly int _Layer16 = SortingLayer.NameToID("Layer16");
    private static readonly int _Layer17 = SortingLayer.NameToID("Layer17");
    private static readonly int _Layer18 = SortingLayer.NameToID("Layer18");
    private static readonly int _Layer19 = SortingLayer.NameToID("Layer19");
    private static readonly int _Layer20 = SortingLayer.NameToID("Layer20");
    private static readonly int _Layer21 = SortingLayer.NameToID("Layer21");
    private static readonly int _Layer22 = SortingLayer.NameToID("Layer22");
    private static readonly int _Layer23 = SortingLayer.NameToID("Layer23");
    private static readonly int _Layer24 = SortingLayer.NameToID("Layer24");
    private static readonly int _Layer25 = SortingLayer.NameToID("Layer25");
    private static readonly int _Layer26 = SortingLayer.NameToID("Layer26");
    private static readonly int _Layer27 = SortingLayer.NameToID("Layer27");
    private static readonly int _Layer28 = SortingLayer.NameToID("Layer28");
    private static readonly int _Layer29 = SortingLayer.NameToID("Layer29");
    private static readonly int _Layer30 = SortingLayer.NameToID("Layer30");
    private static readonly int _Layer31 = SortingLayer.NameToID("Layer31");

    // PVP地图的单位的SortingLayerId
    private static readonly int _March = SortingLayer.NameToID("March");

    /// <summary>
    /// HUD is resolved directly here rather than through a private field, and KingdomBanner below
    /// reuses it.
    /// </summary>
    public static readonly int HUD = SortingLayer.NameToID("HUD");

    /// <summary>
    /// The role fields copy values from private fields declared above them. This works because C#
    /// runs static field initializers in textual order; a role field moved above its source would
    /// read 0.
    /// </summary>
    public static readonly int CityBottomEnvironmentEffect = _Default;

    public static readonly int CityBackground = _Layer1;
    public static readonly int CityBuildingBottomEffect = _Layer4;
    /// <summary>
    /// CitySoldier and CityBuildingMain share Layer5, so between them only sortingOrder decides
    /// which draws on top.
    /// </summary>
    public static readonly int CitySoldier = _Layer5;
    public static readonly int CityBuildingMain = _Layer5;
    public static readonly int CityBuildingWall = _Layer6;
    public static readonly int CityEnvironmentAnimation = _Layer9;
    public static readonly int CityBuildingDeocration = _Layer10;
    public static readonly int CityEnvironmentFront = _Layer12;
    public static readonly int CityMask = _Layer13;
    public static readonly int CityBuildingBanner = _Layer15;

    public static readonly int CityBuildingTimer = _Layer22;
    // 现在用的UI除了名字牌还有万能锤，血条等
    public static readonly int CityBuildingUI = _Layer25;
    public static readonly int CityTopEnvironmentEffect = _Layer26;
    public static readonly int CityCircleMenu = _Layer27;
    public static readonly int CityHint = _Layer28;
    public static readonly int CityDragon = _Layer29;
    public static readonly int CityTopMost = _Layer30;

    /// <summary>
    /// Unlike the others this field is assignable. SpriteOnlyTileToMeshTile reads it on every
    /// conversion, so a new value affects only tiles converted afterwards.
    /// </summary>
    static public int StaticTile = _Default;

    /// <summary>
    /// Index n holds the ID of "Layer" n, so a number from 0 to 31 maps straight to a layer. There
    /// are 32 entries.
    /// </summary>
    public static readonly int[] DynamicTileLayers = new int[] { _Layer0, _Layer1, _Layer2, _Layer3, _Layer4, _Layer5, _Layer6, _Layer7, _Layer8, _Layer9, _Layer10, _Layer11, _Layer12, _Layer13, _Layer14, _Layer15, _Layer16, _Layer17, _Layer18, _Layer19, _Layer20, _Layer21, _Layer22, _Layer23, _Layer24, _Layer25, _Layer26, _Layer27, _Layer28, _Layer29, _Layer30, _Layer31 };

    // PVP地图的单位的SortingLayerId
    public static readonly int March = _March;

    // the kingdom's alliance banner sorting layer id
    public static readonly int KingdomBanner = HUD;
}
