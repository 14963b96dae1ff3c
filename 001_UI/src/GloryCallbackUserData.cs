using System.Collections;
using DB;

/// <summary>
/// The player's own state in the glory callback event: as an online user, the calls left and the
/// gifts waiting; as a returning user, whether the return is activated, the gifts and the lord
/// title waiting.
/// </summary>
public class GloryCallbackUserData
{
    public long CallNumber;
    public long GiftCount;
    public bool Actived;
    public bool LordTitleReady;

    public bool NeedShowGiftTip()
    {
        return GiftCount > 0;
    }

    public bool NeedShowCallNumTip()
    {
        return CallNumber > 0;
    }

    public bool NeedShowLordTitleTip()
    {
        return LordTitleReady;
    }

    public bool HaveActived()
    {
        return Actived;
    }

    public void Decode(Hashtable source)
    {
        if (source == null)
            return;
        DatabaseTools.UpdateData(source, "call_number", ref CallNumber);
        DatabaseTools.UpdateData(source, "gift_count", ref GiftCount);
        DatabaseTools.UpdateData(source, "actived", ref Actived);
        DatabaseTools.UpdateData(source, "lord_title_ready", ref LordTitleReady);
    }
}
