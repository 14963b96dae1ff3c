/// <summary>
/// Describes one fortune herald group: a cost item and, for each activity source, a drop group key
/// paired with a _max value, plus a title, a UI value and a ticket extra coin rate. The drop group
/// keys use the same column names as the per-source tables, such as alliance 1v1, demon invade or
/// sacrifice. The lookups in those tables take such a key as groupId. Layer rows refer to a group
/// through its internalId, not through its string ID.
/// </summary>
public class FortuneHeraldGroupInfo : BaseInfo
{
    [Config(Name = "cost_item")]
    public long costItem;
    [Config(Name = "alliance_boss_drop_group")]
    public string allianceBossDropGroup;
    [Config(Name = "alliance_boss_drop_max")]
    public long allianceBossDropMax;
    [Config(Name = "alliance_1v1_drop_group")]
    public string alliance1v1DropGroup;
    [Config(Name = "alliance_1v1_drop_max")]
    public long alliance1v1DropMax;
    [Config(Name = "alliance_warfare_drop_group")]
    public string allianceWarfareDropGroup;
    [Config(Name = "alliance_warfare_drop_max")]
    public long allianceWarfareDropMax;
    [Config(Name = "demon_invade_drop_group")]
    public string demonInvadeDropGroup;
    [Config(Name = "demon_invade_drop_max")]
    public long demonInvadeDropMax;
    [Config(Name = "fallen_knight_drop_group")]
    public string fallenKnightDropGroup;
    [Config(Name = "fallen_knight_drop_max")]
    public long fallenKnightDropMax;
    [Config(Name = "kingdom_boss_drop_group")]
    public string kingdomBossDropGroup;
    [Config(Name = "kingdom_boss_drop_max")]
    public long kingdomBossDropMax;
    [Config(Name = "monster_drop_group")]
    public string monsterDropGroup;
    [Config(Name = "monster_drop_max")]
    public long monsterDropMax;
    [Config(Name = "gve_drop_group")]
    public string gveDropGroup;
    [Config(Name = "gve_drop_max")]
    public long gveDropMax;
    [Config(Name = "resource_drop_group")]
    public string resourceDropGroup;
    [Config(Name = "resource_drop_max")]
    public long resourceDropMax;
    [Config(Name = "magic_tower_drop_group")]
    public string magicTowerDropGroup;
    [Config(Name = "magic_tower_drop_max")]
    public long magicTowerDropMax;
    [Config(Name = "sacrifice_drop_group")]
    public string sacrificeDropGroup;
    [Config(Name = "sacrifice_drop_max")]
    public long sacrificeDropMax;
    [Config(Name = "title")]
    public string title;
    [Config(Name = "ui")]
    public string ui;
    [Config(Name = "ticket_extra_coin_rate")]
    public double ticketExtraCoinRate;
}

/// <summary>
/// Adds no lookups of its own. The layer table calls the base GetData with a string group id.
/// </summary>
public class ConfigFortuneHeraldGroup : ConfigBase<FortuneHeraldGroupInfo>
{
}
