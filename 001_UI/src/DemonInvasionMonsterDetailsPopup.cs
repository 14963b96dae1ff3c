using UI;

/// <summary>
/// What a touched invasion demon is: its kind's name and icon (demon_invade_monster_type by type and
/// boss type).
/// </summary>
public class DemonInvasionMonsterDetailsPopup : Popup
{
    public class Parameter : PopupParameter
    {
        public string type;
        public int bossType;
    }

    public UILabel monsterName;
    public UITexture monsterIcon;

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        Parameter param = orgParam as Parameter;
        DemonInvadeMonsterTypeInfo info = param == null ? null : ConfigManager.inst.DB_demonInvadeMonsterType.GetByType(param.type, param.bossType);
        if (info == null)
            return;
        monsterName.text = info.LocName;
        BuilderFactory.Instance.HandyBuild(monsterIcon, info.MonsterIconPath, null, true, false, string.Empty);
    }
}
