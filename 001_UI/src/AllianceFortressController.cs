/// <summary>
/// The view of the alliance fortress on the map.
/// </summary>
public class AllianceFortressController : AllianceBuildingController
{
    public AllianceSymbol m_AllianceSymbol;
    public UILabel m_AllianceName;

    /// <summary>
    /// Shows the owner alliance's symbol and its tag and name over the fortress; nothing for none.
    /// </summary>
    public void SetAllianceSymbolAndName(DB.AllianceData allianceData)
    {
        if (allianceData == null)
            return;
        if (m_AllianceSymbol != null)
            m_AllianceSymbol.SetSymbols(allianceData.allianceSymbolCode);
        if (m_AllianceName != null)
            m_AllianceName.text = string.Format("({0}){1}", allianceData.allianceAcronym, allianceData.allianceFullName);
    }
}
