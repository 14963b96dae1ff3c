using UI;

/// <summary>
/// The chat window ("Chat/ChatDlg"); openType is the channel it was last opened on, which the
/// chat's translation requests name as their use case.
/// </summary>
public class ChatDlg : Dialog
{
    public enum OpenType
    {
        Kingdom,
        Alliance,
        Private,
    }

    public class Parameter : DialogParameter
    {
        public OpenType openType;
    }

    public static OpenType openType;

    public override void OnOpen(UIParameter orgParam = null)
    {
        base.OnOpen(orgParam);
        Parameter param = orgParam as Parameter;
        if (param != null)
            openType = param.openType;
    }
}
