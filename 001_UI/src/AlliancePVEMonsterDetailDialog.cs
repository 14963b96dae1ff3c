using System;
using System.Collections;
using UI;

/// <summary>
/// The detail screen of an alliance PVE (demon invasion) special monster: its level and how long it is
/// still protected and until it escapes. onSendMarchCallback gets the troops of a march sent on it.
/// </summary>
public class AlliancePVEMonsterDetailDialog : Dialog
{
    public class Parameter : DialogParameter
    {
        public Action<Hashtable> onSendMarchCallback;
        public int monsterID;
        public long createTime;
        public long protectTime;
        public long escapeTime;
        public float xPos;
        public float yPos;
    }

    public UILabel level;
    public UILabel protectLeft;
    public UILabel escapeLeft;

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        Parameter param = orgParam as Parameter;
        if (param == null)
            return;
        DemonInvadeMonsterMainInfo info = ConfigManager.inst.DB_demonInvadeMonsterMain.Get(param.monsterID);
        level.text = info == null ? string.Empty : info.level.ToString();
        long now = NetServerTime.inst.ServerTimestamp;
        protectLeft.text = Utils.FormatTime(Math.Max(0, param.createTime + param.protectTime - now), false, false, true);
        escapeLeft.text = Utils.FormatTime(Math.Max(0, param.createTime + param.escapeTime - now), false, false, true);
    }
}
