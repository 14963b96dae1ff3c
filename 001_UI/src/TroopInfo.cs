/// <summary>What a troop bar shows of a troop type: its tier level, icon sprite and name term.</summary>
public class TroopInfo
{
    public int m_Level;
    public string m_Icon;
    public string m_Name;
}
