using System;
using System.Collections;
using System.Collections.Generic;
using DB;

/// <summary>
/// The alliance war as the server gives it (Decode): the alliances that joined, each in its
/// group, the players that joined, the current opponent alliance and the player's score. A tile
/// of a joined alliance outside the player's group is an enemy, and one the player may attack
/// while the player takes part.
/// </summary>
public class AllianceWarPayload
{
    private static AllianceWarPayload _instance;

    public static AllianceWarPayload Instance
    {
        get
        {
            if (_instance == null)
                _instance = new AllianceWarPayload();
            return _instance;
        }
    }

    public event Action OnUserScoreReady;

    public long UserScore;
    public long CurOppAllianceId;
    public bool IsInAllianceWarTeleport;

    private readonly Dictionary<long, long> _allianceGroups = new Dictionary<long, long>();
    private readonly HashSet<long> _players = new HashSet<long>();

    /// <summary>
    /// Takes {"alliances": {allianceId: groupId}, "players": [uid], "opp_alliance_id", "user_score"}.
    /// </summary>
    public void Decode(Hashtable data)
    {
        if (data == null)
            return;
        Hashtable alliances = data["alliances"] as Hashtable;
        if (alliances != null)
        {
            _allianceGroups.Clear();
            foreach (DictionaryEntry entry in alliances)
            {
                long allianceId = 0;
                long groupId = 0;
                DatabaseTools.UpdateData(entry.Key, ref allianceId);
                DatabaseTools.UpdateData(entry.Value, ref groupId);
                _allianceGroups[allianceId] = groupId;
            }
        }
        ArrayList players = data["players"] as ArrayList;
        if (players != null)
        {
            _players.Clear();
            foreach (object player in players)
            {
                long uid = 0;
                DatabaseTools.UpdateData(player, ref uid);
                _players.Add(uid);
            }
        }
        DatabaseTools.UpdateData(data, "opp_alliance_id", ref CurOppAllianceId);
        if (data.ContainsKey("user_score"))
        {
            DatabaseTools.UpdateData(data, "user_score", ref UserScore);
            if (OnUserScoreReady != null)
                OnUserScoreReady();
        }
    }

    /// <summary>Whether the alliance (0: the player's own) takes part in the war.</summary>
    public bool IsAllianceCurrentJoined(long allianceId = 0)
    {
        if (allianceId == 0)
            allianceId = PlayerData.inst.allianceId;
        return allianceId != 0 && _allianceGroups.ContainsKey(allianceId);
    }

    /// <summary>Whether the player (0: this player) takes part in the war.</summary>
    public bool IsPlayerCurrentJoined(long uid = 0)
    {
        if (uid == 0)
            uid = PlayerData.inst.uid;
        return _players.Contains(uid);
    }

    public bool IsAllianceInSameGroup(long allianceId, long otherAllianceId)
    {
        long group;
        long otherGroup;
        return _allianceGroups.TryGetValue(allianceId, out group) && _allianceGroups.TryGetValue(otherAllianceId, out otherGroup) && group == otherGroup;
    }

    public bool IsPlayerInSameKingdom(long uid, long otherUid)
    {
        UserData user = DBManager.inst.DB_User.Get(uid);
        UserData other = DBManager.inst.DB_User.Get(otherUid);
        return user != null && other != null && user.world_id == other.world_id;
    }

    /// <summary>The tile belongs to a joined alliance outside the player's group.</summary>
    public bool IsAllianceWarEnemy(TileData tile)
    {
        long allianceId = tile.AllianceID;
        return allianceId != 0 && allianceId != PlayerData.inst.allianceId && IsAllianceCurrentJoined(allianceId)
            && !IsAllianceInSameGroup(allianceId, PlayerData.inst.allianceId);
    }

    public bool CanAttackTargetTile(TileData tile)
    {
        return IsPlayerCurrentJoined() && IsAllianceWarEnemy(tile);
    }

    /// <summary>Teleports the player into the opponent's war ground at (x, y).</summary>
    public void Enter(long uid, long oppAllianceId, long x, long y, Action<bool, object> callback)
    {
        Hashtable param = new Hashtable();
        param.Add("uid", uid);
        param.Add("opp_alliance_id", oppAllianceId);
        param.Add("x", x);
        param.Add("y", y);
        RequestManager.inst.SendRequest("AllianceWar:enter", param, callback, true);
    }

    /// <summary>Loads the player's 1v1 score (the reply goes through Decode), then calls back.</summary>
    public void LoadAlliance1v1UserScoreRewardInfo(Action onLoaded)
    {
        Hashtable param = new Hashtable();
        param.Add("uid", PlayerData.inst.uid);
        RequestManager.inst.SendRequest("AllianceWar:getUserScore", param, (bool ret, object data) =>
        {
            if (ret)
                Decode(data as Hashtable);
            if (onLoaded != null)
                onLoaded();
        });
    }
}
