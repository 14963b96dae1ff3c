/// <summary>
/// A table of rows that can be laid out again after its rows change.
/// </summary>
public class TableContainer : UITable
{
    public void ResetPosition()
    {
        Reposition();
    }
}
