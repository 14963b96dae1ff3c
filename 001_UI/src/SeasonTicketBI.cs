/*
 * Builds analytics events for the season ticket screen. Each method packs its arguments into a
 * Hashtable of strings and sends it through OperationTrace.TraceClick under the SeasonTicket click
 * area. TraceClick records a navigation under an Action key, while the other methods name the
 * event kind under a Catchall key. The reward and chest methods serialize item dictionaries into
 * one string field with Utils.Object2Json.
 */
using System.Collections;
using System.Collections.Generic;
using DB;
using System;

/// <summary>
/// 赛季通行证 BI
/// </summary>
public class SeasonTicketBI {
    public SeasonTicketBI() {
    }

    public void TraceClick(string Action, string from, string to) {
        var paramDict = new Hashtable();
        // from and to name the source and target screens of the click. The lvl-up popup, for
        // example, passes SeasonTicketLvlUpPopup and IAPSpecialDialog.
        paramDict["Action"] = Action;
        paramDict["from"] = from;
        paramDict["to"] = to;

        OperationTrace.TraceClick(ClickArea.SeasonTicket, paramDict);
    }

    public void TraceGuide(long id) {
        var paramDict = new Hashtable();
        paramDict["Catchall"] = "Guide";
        paramDict["id"] = id.ToString();
        OperationTrace.TraceClick(ClickArea.SeasonTicket, paramDict);
    }

    public void TraceGetChallenge(int challengeType, int getType, long taskId, long exp) {
        var paramDict = new Hashtable();
        paramDict["Catchall"] = "GetChallenge";
        paramDict["challengeType"] = challengeType.ToString();
        paramDict["getType"] = getType.ToString();
        paramDict["taskId"] = taskId.ToString();
        paramDict["exp"] = exp.ToString();
        OperationTrace.TraceClick(ClickArea.SeasonTicket, paramDict);
    }

    public void TraceUnlock(long seasonTicketGroup) {
        var paramDict = new Hashtable();
        paramDict["Catchall"] = "Unlock";
        paramDict["seasonTicketGroup"] = seasonTicketGroup.ToString();
        OperationTrace.TraceClick(ClickArea.SeasonTicket, paramDict);
    }

    public void TraceReward(int getType, long seasonTicketGroup, long lvl, Dictionary<long, long> items) {
        var paramDict = new Hashtable();
        paramDict["Catchall"] = "Reward";
        paramDict["seasonTicketGroup"] = seasonTicketGroup.ToString();
        paramDict["lvl"] = lvl.ToString();
        // The generic dictionary is copied into a non-generic Hashtable before it is serialized.
        var h = new Hashtable(items);
        paramDict["items"] = Utils.Object2Json(h);
        OperationTrace.TraceClick(ClickArea.SeasonTicket, paramDict);
    }

    public void TraceChest(long id, long amount, List<Dictionary<long, long>> items) {
        var paramDict = new Hashtable();
        paramDict["Catchall"] = "Chest";
        paramDict["id"] = id.ToString();
        paramDict["amount"] = amount.ToString();
        // Each dictionary becomes its own Hashtable inside an ArrayList, so the list keeps one
        // entry per dictionary, in order.
        var result = new ArrayList();
        foreach(var pairs in items) {
            var p = new Hashtable(pairs);
            result.Add(p);
        }
        paramDict["items"] = Utils.Object2Json(result);
        OperationTrace.TraceClick(ClickArea.SeasonTicket, paramDict);
    }
}
