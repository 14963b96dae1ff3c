/// <summary>
/// What one row of a mail list shows: the mail, its place in the list and whether it is selected.
/// </summary>
public class MailRenderData
{
    public AbstractMailEntry mail;
    public int realIndex;
    public bool isSelected;
}
