/*
 * Data holders for the kingdom activity. KMQuestConfig resolves the score item through the game
 * config. KMRankData decodes one kingdom entry of the top ranking. KMShowData decodes the activity
 * summary received from the server, keeps the raw buff and reward containers, and converts them to
 * typed lists on each read. KMQuestManager owns one KMShowData and feeds every decode into it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;

public static class KMQuestConfig
{
    /// <summary>
    /// Time values at or above this are treated as unlimited. KMQuestManager.IsInfinityTime
    /// compares against the same literal.
    /// </summary>
    public const long INFINITY_TIME_STAMP = 1720916670;
    
    public const string SCORE_ITEM_CONFIG = "kg_activity_player_score_show";
    
    public static ItemStaticInfo ScoreItemInfo
    {
        get
        {
            // Each read goes through the config and item tables again, and nothing is cached.
            string itemID = ConfigManager.inst.DB_GameConfig.GetStringValue(SCORE_ITEM_CONFIG);
            return ConfigManager.inst.DB_Items.GetItem(itemID);
        }
    }
}

public class KMRankData
{
    private long _score;
    public long Score => _score;
    private long _kingdom;
    public long Kingdom => _kingdom;
    private string _flag;
    public string Flag => _flag;
    private string _kingdomName;
    public string KingdomName => _kingdomName;
    /// <summary>
    /// This compares against the player's current world id on every read.
    /// </summary>
    public bool IsSelfKingdom => _kingdom == PlayerData.inst.userData.world_id;
    
    public void Decode(Hashtable data)
    {
        // A null table leaves every field unchanged.
        if (data == null)
        {
            return;
        }
        DB.DatabaseTools.UpdateData(data, "world_id", ref _kingdom);
        DB.DatabaseTools.UpdateData(data, "score", ref _score);
        DB.DatabaseTools.UpdateData(data, "kingdom_flag", ref _flag);
        DB.DatabaseTools.UpdateData(data, "kingdom_name", ref _kingdomName);
    }
}

public class KMShowData
{
    public long State;
    
    public long KingdomRank;
    public long KingdomScore;
    /// <summary>
    /// Holds the raw list from the last decode that had a non-null kingdom_buff. A decode without
    /// that key keeps the previous list.
    /// </summary>
    private ArrayList _kingdomBuffList;
    public List<long> KingdomBuffList
    {
        get
        {
            // Entries are parsed from their string form and only positive ids are kept, so a list
            // of 3, "0" and null gives [3].
            List<long> list = new List<long>();
            if (_kingdomBuffList != null)
            {
                for (int i = 0; i < _kingdomBuffList.Count; i++)
                {
                    if (_kingdomBuffList[i] != null)
                    {
                        long id = 0;
                        long.TryParse(_kingdomBuffList[i].ToString(), out id);
                        if (id > 0)
                        {
                            list.Add(id);
                        }
                    }
                }
            }
            return list;
        }
    }
    
    public long AllianceCurLevel;
    public long AllianceOldLevel;

    public long AllianceScore;

    public long UserScore;

    private List<KMRankData> _rankDataList = new List<KMRankData>();
    public List<KMRankData> RankDataList => _rankDataList;

    private Hashtable _userReward;
    public List<KeyValuePair<long, long>> UserRewardList
    {
        get
        {
            List<KeyValuePair<long, long>> list = new List<KeyValuePair<long, long>>();
            if (_userReward != null)
            {
                foreach (var key in _userReward.Keys)
                {
                    long id = 0;
                    long.TryParse(key.ToString(), out id);
                    long count = 0;
                    // Keys and values are parsed from their string form, and a value that fails to
                    // parse becomes count 0. The value lookup uses the key's string form.
                    long.TryParse(_userReward[key.ToString()].ToString(), out count);
                    list.Add(new KeyValuePair<long, long>(id, count));
                }
            }
            return list;
        }
    }

    public void Decode(Hashtable data)
    {
        if (data == null)
        {
            return;
        }
        DB.DatabaseTools.UpdateData(data, "state", ref State);
        DB.DatabaseTools.UpdateData(data, "kingdom_rank", ref KingdomRank);
        DB.DatabaseTools.UpdateData(data, "kingdom_score", ref KingdomScore);
        DB.DatabaseTools.UpdateData(data, "alliance_cur_level", ref AllianceCurLevel);
        DB.DatabaseTools.UpdateData(data, "alliance_old_level", ref AllianceOldLevel);
        DB.DatabaseTools.UpdateData(data, "alliance_score", ref AllianceScore);
        DB.DatabaseTools.UpdateData(data, "user_score", ref UserScore);
        if (data.ContainsKey("kingdom_buff") && data["kingdom_buff"] != null)
        {
            // A value that is not an ArrayList sets the list to null, which the getter treats as
            // empty.
            _kingdomBuffList = data["kingdom_buff"] as ArrayList;
        }

        if (data.ContainsKey("user_reward")  && data["user_reward"] != null)
        {
            // The same rule applies to user_reward: a value that is not a Hashtable clears the
            // stored reward.
            _userReward = data["user_reward"] as Hashtable;
        }
        if (data.ContainsKey("rank") && data["rank"] != null)
        {
            ArrayList array = data["rank"] as ArrayList;
            if (array != null)
            {
                // The old ranking is replaced only when a rank array is present.
                _rankDataList.Clear();
                // At most the first three entries are kept, so five ranked kingdoms yield three
                // KMRankData.
                int count = Mathf.Min(array.Count, 3);
                for (int i = 0; i < count; i++)
                {
                    Hashtable hash = array[i] as Hashtable;
                    var rankData = new KMRankData();
                    rankData.Decode(hash);
                    _rankDataList.Add(rankData);
                }
            }
        }
    }
}
