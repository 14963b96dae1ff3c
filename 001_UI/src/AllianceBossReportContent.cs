using System.Collections.Generic;

/// <summary>
/// The content of an alliance monster report (the mail's "data"): the attacking player, the
/// monster (defender uid = its config id) and where the fight was.
/// </summary>
public class AllianceBossReportContent
{
    public class Attacker
    {
        public long k;
        public long x;
        public long y;
        public string portrait;
        public string icon;
        public int lord_title;
        public string fullname;
        public string site2;
        public long start_total_troops;
        public long kill_troops;
    }

    public class Defender
    {
        public long uid;
        public long coin;
        public long vanished_time;
        public long original_total_troops;
        public long start_total_troops;
        public long hurt;
        public long hp_max;
        public long hp_per;
        public string hpreduced;
        public long alliance_damage;
        public long opp_alliance_damage;
    }

    public Attacker attacker;
    public Defender defender;
    public string site;
    public long x;
    public long y;
}
