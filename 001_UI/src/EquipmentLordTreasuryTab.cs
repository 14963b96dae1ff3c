/// <summary>
/// The sub-tabs of the equipment treasury: all pieces, one per slot, then the materials.
/// </summary>
public enum EquipmentLordTreasuryTab
{
    Tab_All = 0,
    Tab_Armed = 1,
    Tab_Helmet = 2,
    Tab_Cuirass = 3,
    Tab_Legs = 4,
    Tab_Amulet = 5,
    Tab_Ring = 6,
    Tab_Material = 7,
}
