using System.Collections;
using Wrpc;

/// <summary>
/// Sends the game's own chat messages (the ones a feature writes for the player).
/// </summary>
public static class ChatMessageManager
{
    /// <summary>
    /// Tells the Alliance 1v1 chat that the player exchanged count of the named item in the shop;
    /// the message is the one the chat push carries (uid, name, text, time).
    /// </summary>
    public static void SendAlliance1v1Exchange(string itemName, long count)
    {
        Hashtable message = new Hashtable();
        message["uid"] = PlayerData.inst.uid;
        message["name"] = PlayerData.inst.userData != null ? PlayerData.inst.userData.userName : string.Empty;
        message["text"] = Utils.XLAT("chat_alliance_fight_exchange", "0", itemName, "1", count);
        message["time"] = NetServerTime.inst.ServerTimestamp;
        NewNetworkManager.Instance.ClientStub.SendChatMsg(ChatType.Avaalliance, Utils.Object2Json(message));
    }

    /// <summary>
    /// Tells the alliance chat that the player put up the named decoration on the alliance's
    /// buildings (display_id 0 = the default look).
    /// </summary>
    public static void SendAllianceDecorationMessage(long displayId)
    {
        AllianceDisplayGroupInfo info = ConfigManager.inst.DB_AllianceDisplayGroup.Get(displayId);
        Hashtable message = new Hashtable();
        message["uid"] = PlayerData.inst.uid;
        message["name"] = PlayerData.inst.userData != null ? PlayerData.inst.userData.userName : string.Empty;
        message["text"] = Utils.XLAT("chat_alliance_decoration_changed", "0", info != null ? info.LocName : Utils.XLAT("alliance_decoration_default"));
        message["time"] = NetServerTime.inst.ServerTimestamp;
        RequestManager.inst.SendRequest("chat:sendAllianceMessage", message);
    }
    /// <summary>
    /// Tells the alliance chat that the named player released kingdom mobilization quests.
    /// </summary>
    public static void SendKingdomMobilizationTaskRelease(string userName)
    {
        Hashtable message = new Hashtable();
        message["uid"] = PlayerData.inst.uid;
        message["name"] = userName;
        message["text"] = Utils.XLAT("chat_kingdom_mobilization_task_release", "0", userName);
        message["time"] = NetServerTime.inst.ServerTimestamp;
        RequestManager.inst.SendRequest("chat:sendAllianceMessage", message);
    }
    /// <summary>
    /// Tells the kingdom chat that the player drew a rare gold box reward: the text is the
    /// channelKey term filled with the content's parameters (0 = player, 1 = item).
    /// </summary>
    public static void SendGoldBoxOpeBoxBigReward(string channelKey, Hashtable content)
    {
        ArrayList pairs = new ArrayList();
        foreach (DictionaryEntry entry in content)
        {
            pairs.Add(entry.Key);
            pairs.Add(entry.Value);
        }
        Hashtable message = new Hashtable();
        message["uid"] = PlayerData.inst.uid;
        message["name"] = PlayerData.inst.userData != null ? PlayerData.inst.userData.userName : string.Empty;
        message["text"] = Utils.XLAT(channelKey, pairs.ToArray());
        message["time"] = NetServerTime.inst.ServerTimestamp;
        RequestManager.inst.SendRequest("chat:sendKingdomMessage", message);
    }

    /// <summary>
    /// Shares the player's lucky card board (share_id from "IapLuckyCard:share") in the kingdom chat, or in the
    /// alliance chat; false when the alliance channel is asked for without an alliance.
    /// </summary>
    public static bool SendLuckyCardView(long time, long uid, long shareId, bool isKingdomChannel)
    {
        if (!isKingdomChannel && PlayerData.inst.allianceId <= 0)
        {
            return false;
        }
        Hashtable message = new Hashtable();
        message["uid"] = uid;
        message["name"] = PlayerData.inst.userData != null ? PlayerData.inst.userData.userName : string.Empty;
        message["text"] = Utils.XLAT("chat_lucky_card_share", "0", message["name"]);
        message["share_id"] = shareId;
        message["time"] = time;
        RequestManager.inst.SendRequest(isKingdomChannel ? "chat:sendKingdomMessage" : "chat:sendAllianceMessage", message);
        return true;
    }

    /// <summary>
    /// Shares a battle report to the alliance chat: the text term (filled with the other side's
    /// name), the mail id that opens the report and whether the sharer won.
    /// </summary>
    static void SendWarReport(long mailID, long uid, string name, string txt, bool win)
    {
        Hashtable message = new Hashtable();
        message["uid"] = uid;
        message["name"] = PlayerData.inst.userData != null ? PlayerData.inst.userData.userName : string.Empty;
        message["text"] = Utils.XLAT(txt, "0", name);
        message["mail_id"] = mailID;
        message["win"] = win;
        message["time"] = NetServerTime.inst.ServerTimestamp;
        RequestManager.inst.SendRequest("chat:sendAllianceMessage", message);
    }

    public static void SendWarReport_Rally(long mailID, long uid, string name, string txt, bool win)
    {
        SendWarReport(mailID, uid, name, txt, win);
    }

    public static void SendWarReport_BeRally(long mailID, long uid, string name, string txt, bool win)
    {
        SendWarReport(mailID, uid, name, txt, win);
    }

    public static void SendWarReport_Attack(long mailID, long uid, string name, bool win)
    {
        SendWarReport(mailID, uid, name, "chat_alliance_battle_report_attack_description", win);
    }

    public static void SendWarReport_BeAttack(long mailID, long uid, string name, bool win)
    {
        SendWarReport(mailID, uid, name, "chat_alliance_battle_report_defense_description", win);
    }

    /// <summary>
    /// A touch on a chat message's link: a bookmark shows its tile (trace k, x, y) on the kingdom map.
    /// </summary>
    public static void OnChatMessageClick(Chat.ChatTraceData traceData)
    {
        if (traceData.type == Chat.ChatTraceData.TraceType.Bookmark)
        {
            long k = 0, x = 0, y = 0;
            DB.DatabaseTools.UpdateData(traceData.param, "k", ref k);
            DB.DatabaseTools.UpdateData(traceData.param, "x", ref x);
            DB.DatabaseTools.UpdateData(traceData.param, "y", ref y);
            UILabelPostProcess.GotoLocation(new Coordinate(k, x, y));
        }
    }
}
