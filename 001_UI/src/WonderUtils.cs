/*
 * Decodes the kingdom war's throne data and opens its rank popup. WonderWarOccupyTimeRankData
 * turns a "wonder:getOccupyTimeRank" reply into the war state, a ranked list, and the current
 * holder and the player's own holder. Each of those is a WonderWarOccupyAllianceData read key by
 * key with DatabaseTools.UpdateData. LoadWonderWarOccupyTimeRank sends that request for one
 * kingdom and passes the raw reply to the caller's callback, which builds the rank data itself.
 * ShowWonderWarRankPopup opens KingdomWarRankPopup for a kingdom.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DB;
using UI;

/// <summary>
/// The wonder (throne) of a kingdom in the kingdom war: who holds it and for how long.
/// </summary>
public static class WonderUtils
{
    /// <summary>One alliance's time on the throne (seconds).</summary>
    public class WonderWarOccupyAllianceData
    {
        public long allianceId;
        public string allianceName;
        public string allianceAcronym;
        public long allianceSymbol;
        public long worldId;
        public string leaderName;
        /// <summary>Total time held in this war.</summary>
        public long allDuration;
        /// <summary>The hold that won the war outright (continuous time).</summary>
        public long holdingTime;
        /// <summary>Won on the total time held.</summary>
        public long additionTime;
        /// <summary>The current continuous hold.</summary>
        public long holdDuration;

        public WonderWarOccupyAllianceData(Hashtable data)
        {
            // A null row leaves every field at its default: ids and durations 0, strings null.
            if (data == null)
            {
                return;
            }
            DatabaseTools.UpdateData(data, "alliance_id", ref allianceId);
            DatabaseTools.UpdateData(data, "alliance_name", ref allianceName);
            DatabaseTools.UpdateData(data, "alliance_acronym", ref allianceAcronym);
            DatabaseTools.UpdateData(data, "alliance_symbol", ref allianceSymbol);
            DatabaseTools.UpdateData(data, "world_id", ref worldId);
            DatabaseTools.UpdateData(data, "leader_name", ref leaderName);
            DatabaseTools.UpdateData(data, "all_duration", ref allDuration);
            DatabaseTools.UpdateData(data, "holding_time", ref holdingTime);
            DatabaseTools.UpdateData(data, "addition_time", ref additionTime);
            DatabaseTools.UpdateData(data, "hold_duration", ref holdDuration);
        }

        public string AllianceName
        {
            // With acronym "ABC" and name "Knights" this gives "(ABC)Knights"; a null or empty
            // acronym gives the name alone.
            get { return string.IsNullOrEmpty(allianceAcronym) ? allianceName : "(" + allianceAcronym + ")" + allianceName; }
        }

        public string OccupyTimeDescription
        {
            // Formats the total time held in this war, not the current continuous hold.
            get { return Utils.FormatTime(allDuration, true, false, true); }
        }
    }

    /// <summary>The throne ranking of a kingdom's war ("wonder:getOccupyTimeRank").</summary>
    public class WonderWarOccupyTimeRankData
    {
        public bool underWar;
        public long leftTime;
        public List<WonderWarOccupyAllianceData> occupyAllianceRankData = new List<WonderWarOccupyAllianceData>();
        public WonderWarOccupyAllianceData curOccupyAllianceData;
        public WonderWarOccupyAllianceData selfOccupyAllianceData;

        public WonderWarOccupyTimeRankData(Hashtable data)
        {
            if (data == null)
            {
                return;
            }
            DatabaseTools.UpdateData(data, "under_war", ref underWar);
            DatabaseTools.UpdateData(data, "left_time", ref leftTime);
            // The Hashtable indexer gives null for a missing key, so a missing or non-list rank
            // leaves the list empty. A rank entry that is not a Hashtable still adds a row, built
            // from null with all defaults.
            ArrayList rank = data["rank"] as ArrayList;
            if (rank != null)
            {
                foreach (object row in rank)
                {
                    occupyAllianceRankData.Add(new WonderWarOccupyAllianceData(row as Hashtable));
                }
            }
            // Only a Hashtable value makes a holder; otherwise the field stays null, and userSame
            // then reads false.
            if (data["cur_occupy"] is Hashtable)
            {
                curOccupyAllianceData = new WonderWarOccupyAllianceData(data["cur_occupy"] as Hashtable);
            }
            if (data["self_occupy"] is Hashtable)
            {
                selfOccupyAllianceData = new WonderWarOccupyAllianceData(data["self_occupy"] as Hashtable);
            }
        }

        /// <summary>The player's alliance is the one holding the throne now.</summary>
        public bool userSame
        {
            get
            {
                // False when either holder is missing, so a kingdom with no current holder never
                // counts as the player's.
                return curOccupyAllianceData != null && selfOccupyAllianceData != null
                    && curOccupyAllianceData.allianceId == selfOccupyAllianceData.allianceId;
            }
        }
    }

    public static void LoadWonderWarOccupyTimeRank(long kingdomId, Action<bool, object> callback)
    {
        Hashtable postData = new Hashtable();
        // The kingdom id goes out under the server's world_id key, the same key the alliance rows
        // carry back as worldId.
        postData["world_id"] = kingdomId;
        RequestManager.inst.SendRequest("wonder:getOccupyTimeRank", postData, callback, true);
    }

    public static void ShowWonderWarRankPopup(long kingdomId)
    {
        KingdomWarRankPopup.Parameter param = new KingdomWarRankPopup.Parameter();
        param.kingdomId = kingdomId;
        UIManager.inst.OpenPopup("KingdomWar/KingdomWarRankPopup", param);
    }
}
