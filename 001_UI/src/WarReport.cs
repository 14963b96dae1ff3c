/// <summary>
/// A battle report mail read as a whole: its content under "data".
/// </summary>
public class WarReport
{
    public WarReportContent data;
}
