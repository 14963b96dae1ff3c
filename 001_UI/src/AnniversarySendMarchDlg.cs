using UI;

/// <summary>
/// The march dialog of the anniversary king event ("Anniversary/AnniversarySendMarchDlg"), opened
/// on a throne slot: to take it, or (isChangellen) to challenge its holder.
/// </summary>
public class AnniversarySendMarchDlg : Dialog
{
    public class Parameter : DialogParameter
    {
        public bool isChangellen;
        public int slotIndex;
        public long index = -1L;
    }

    public Parameter Param { get; private set; }

    public override void OnOpen(UIParameter orgParam = null)
    {
        base.OnOpen(orgParam);
        Param = orgParam as Parameter;
    }
}
