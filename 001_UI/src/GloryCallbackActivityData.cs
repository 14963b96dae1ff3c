using System.Collections;
using DB;

/// <summary>
/// The server's data of the glory callback event (players call back old players, who return):
/// its window, what the player is in it (an online or a returning user), its button's look and
/// the store group of the returning players' packages.
/// </summary>
public class GloryCallbackActivityData : ActivityBaseData
{
    public long UserType;
    public string CallbackButtonIcon = string.Empty;
    public string ReturnButtonIcon = string.Empty;
    public string CallbackPackageGroupId = string.Empty;

    /// <summary>The time left on the callback button.</summary>
    public string CallbackButtonLabel
    {
        get { return Utils.FormatTime(RemainTime, true, true, true); }
    }

    public override void Decode(Hashtable source)
    {
        base.Decode(source);
        if (source == null)
            return;
        DatabaseTools.UpdateData(source, "user_type", ref UserType);
        DatabaseTools.UpdateData(source, "callback_icon", ref CallbackButtonIcon);
        DatabaseTools.UpdateData(source, "return_icon", ref ReturnButtonIcon);
        DatabaseTools.UpdateData(source, "package_group_id", ref CallbackPackageGroupId);
    }
}
