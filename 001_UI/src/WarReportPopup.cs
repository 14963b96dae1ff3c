/*
 * Renders a battle report mail as two columns, the player's side and the opponent's. OnShow turns
 * the popup parameter's hashtable into JSON, deserializes it as a WarReport, stores its data in
 * wrc and runs Init. Init fills the widgets from that data: reward icons and the shield and
 * mega-rally notices, then, unless the report is disastrous, names, loss totals, aligned boost
 * comparison rows and mode-specific panels. Init also keeps per-side troop, dragon and legend
 * summaries in dictionaries, which OnLoadTroopDetail later passes to the detail popup in
 * attacker/defender order. Boost rows are cloned from two template rows and tracked in pool, and
 * OnHide's Reset destroys them and re-enables the templates.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Pathfinding.Serialization.JsonFx;
using I2.Loc;
using UI;
using DB;

public class WarReportPopup : BaseReportPopup
{
    /// <summary>
    /// Report payload assigned in OnShow just before Init; Init, the share button and the troop
    /// detail button all read it, so they depend on a report having been shown first.
    /// </summary>
    private WarReportContent wrc;

    public UIScrollView sv;
    public float gapX = 100;
    public IconListComponent ilc;
    public GameObject disastrous;
    public GameObject infogroup;
    
    public GameObject artifactgroup;  
    public Icon artifactIcon;
    public WarOverview mywaroverview;
    public WarOverview otherwaroverview;
    
    public TroopOverview mytroopoverview;
    public TroopOverview othertroopoverview;
    public GameObject boostdetailGroup;
    public BoostInfo myboostinfo;
    public BoostInfo otherboostinfo;
    public UISprite myboostbg;
    public UISprite otherboostbg;
    public GameObject rootAbyss;
    public GameObject btnGroup;


    public UILabel casultyDes;
    public GameObject casultObj;

    public UILabel labelMerlinTowerDefense;
    public GameObject rootMerlinTowerDefense;
    public GameObject rootMerlinTowerDefenseReward;
    public GameObject rootResouces;
    public MerlinTowerWarReportItem merlinTowerWarReportItem;
    
    public GameObject objAllianceWarNode;
    
    public GameObject superRallyObj;
    public UILabel superRallyLabel;
    public GameObject superDefendObj;
    public UILabel superDefendLabel;
    public GameObject superCommon;
    
    public UILabel superCommonLabel;


    public GameObject wonderWarRewardObj;
    public UILabel wonderWarRewardLable;
    
    public GameObject commonObj;
    public UILabel commonLabel;

    public UILabel ann2AllianceWarTip;
    public UILabel wonderBenefitTip;
    
    
    public UITable table;

    /// <summary>
    /// Boost rows spawned by Init's two layout loops; Reset hands each one back to PrefabManagerEx
    /// and empties the list, so one show's rows are removed on hide.
    /// </summary>
    private List<GameObject> pool = new List<GameObject>();

    /// <summary>
    /// Leaders for the player's side and the opponent's, chosen in Init by IsAttacker; they are
    /// only set when Init gets past the disastrous check, Reset leaves them as they were, and
    /// GotoMycity and GotoEnemycity read them.
    /// </summary>
    protected TroopLeader mytd;
    protected TroopLeader othertd;

    /// <summary>
    /// Per-side summaries keyed by "my"/"other" rather than attacker/defender; Init fills them
    /// through SummarizeAllTroopDetail and its dragon and legend counterparts, and
    /// OnLoadTroopDetail maps them back onto attacker/defender slots.
    /// </summary>
    Dictionary<string, Dictionary<string, List<SoldierInfo.Data>>> allmytroopdetail = new Dictionary<string, Dictionary<string, List<SoldierInfo.Data>>>();

    Dictionary<string, Dictionary<string, List<SoldierInfo.Data>>> allothertroopdetail = new Dictionary<string, Dictionary<string, List<SoldierInfo.Data>>>();

    Dictionary<string, Hashtable> allmydragondetail = new Dictionary<string, Hashtable>();

    Dictionary<string, Hashtable> allotherdragondetail = new Dictionary<string, Hashtable>();

    Dictionary<string, List<Hashtable>> allmylegenddetail = new Dictionary<string, List<Hashtable>>();

    Dictionary<string, List<Hashtable>> allotherlegenddetail = new Dictionary<string, List<Hashtable>>();

    /// <summary>
    /// Protected, so a derived popup can set them; _showLegend is only forwarded to the detail
    /// popup, while the two Merlin flags change the opponent's name format, icon and the
    /// healed-troops percentage.
    /// </summary>
    protected bool _showLegend = true;
    protected bool _isMerlinTrials;
    protected bool _isMerlinTowerFightMonster;

    /// <summary>
    /// Builds the report view from wrc, so OnShow must have set wrc; it also measures the boost
    /// templates, which Reset leaves active. A disastrous report returns early after the header,
    /// before side assignment and layout.
    /// </summary>
    private void Init()
    {
        // Reward icon list: resource rewards first, then dragon experience and dragon power
        // appended when the report has dragon attributes.
        var data = new List<IconData>();
        wrc.SummarizeResourceReward(ref data);
        bool winner = wrc.IsWinner();

        var tLostList = new List<TroopDetail>();
        var tKillList = new List<TroopDetail>();


        // The peace shield time is in seconds; minutes uses integer division, so 150 gives 2 and
        // the -1 marker gives 0.
        long shieldTime = 0;
        if (wrc.attacker != null)
        {
            shieldTime = wrc.attacker.incr_peace_shield_cd_time;
        }

        // Hidden up front so the shield notice only appears when the branch below turns it on.
        if (null != commonObj)
        {
            NGUITools.SetActive(commonObj, false);
        }
        long minutes = shieldTime / 60;

        // The default key is replaced by the upper-limit key when the attacker's value is -1, and
        // by the defender key whenever the player was not the attacker. The notice shows only for
        // -1 or a positive value, with "0" and the minutes as its two arguments.
        string strInfo = "mail_subject_target_opened_attackfreeze";

        if (wrc.attacker.incr_peace_shield_cd_time == -1)
        {
            strInfo = "mail_subject_target_opened_attackfreeze_get_upper_limit";
        }
        if (!wrc.IsAttacker())
        {
            strInfo = "mail_subject_attackfreeze_opened";
        }
        if (null != commonLabel)
        {
            if (wrc.attacker.incr_peace_shield_cd_time == -1 || wrc.attacker.incr_peace_shield_cd_time > 0)
            {
                NGUITools.SetActive(commonObj, true);
                commonLabel.text = Utils.XLAT(strInfo, new object[] { "0", minutes });
            }
        }

        // Dragon experience is always listed here; the power icon is the dark one when the report
        // is disastrous or the player attacked, otherwise the light one.
        if (wrc.dragon_attr != null)
        {
            var expData = new IconData("Texture/ItemIcons/item_dragon_exp", new string[] { "+" + wrc.dragon_attr.dragon_exp, ScriptLocalization.Get("id_dragon_xp", true) });
            data.Add(expData);
            if (wrc.disastrous || wrc.IsAttacker())
            {
                var powerData = new IconData("Texture/Dragon/icon_dragon_power_dark", new string[] { "+" + wrc.dragon_attr.dark, ScriptLocalization.Get("id_dragon_dark_power", true) });
                data.Add(powerData);
            }
            else
            {
                var powerData = new IconData("Texture/Dragon/icon_dragon_power_light", new string[] { "+" + wrc.dragon_attr.light, ScriptLocalization.Get("id_dragon_light_power", true) });
                data.Add(powerData);
            }
        }

        if (ilc != null)
        {
            var ilData = new IconListComponentData(data);
            ilc.FeedData(ilData);
        }


        // Local position of the shield notice, written back after the group visibility toggles
        // below so that its position after them is the one it had before.
        var offset = Vector3.zero;
        if (commonObj != null)
        {
            offset = commonObj.transform.localPosition;
        }


        // Finds the player's entry by comparing each key with the player's uid as a string and
        // stops at the first match; the points panel shows only for a positive score, and its
        // visibility is left untouched when the score table is null or empty.
        if (wrc.wonder_user_scores != null && wrc.wonder_user_scores.Count > 0)
        {
            long wonderWarPoints = 0;
            var it = wrc.wonder_user_scores.GetEnumerator();
            while (it.MoveNext())
            {
                if (it.Current.Key == PlayerData.inst.uid.ToString())
                {
                    wonderWarPoints = it.Current.Value;
                    break;
                }
            }

            if (wonderWarPoints > 0)
            {

                Utils.SetActive(wonderWarRewardObj, true);
                Dictionary<string, string> para = new Dictionary<string, string>();
                para.Add("0", wonderWarPoints.ToString());
                wonderWarRewardLable.text = ScriptLocalization.GetWithPara("mail_subject_throne_invasion_progress_individual_points", para, true);
            }
            else
            {
                Utils.SetActive(wonderWarRewardObj, false);
            }

        }


        // Four cases: both flags show the separate rally and defence banners; exactly one shows
        // the shared superCommon banner with that flag's text; neither hides all three.
        if (wrc.super_rally && wrc.super_defend)
        {
            NGUITools.SetActive(superRallyObj, true);
            superRallyLabel.text = Utils.XLAT("mail_subject_mega_rally_defeat");
            NGUITools.SetActive(superDefendObj, true);
            superDefendLabel.text = Utils.XLAT("mail_subject_mega_rally_defeat_defense");
            NGUITools.SetActive(superCommon, false);
        }
        else if (wrc.super_rally && !wrc.super_defend)
        {
            NGUITools.SetActive(superCommon, true);
            NGUITools.SetActive(superRallyObj, false);
            NGUITools.SetActive(superDefendObj, false);
            superCommonLabel.text = Utils.XLAT("mail_subject_mega_rally_defeat");
        }
        else if(!wrc.super_rally && wrc.super_defend)
        {
            NGUITools.SetActive(superCommon, true);
            NGUITools.SetActive(superRallyObj, false);
            NGUITools.SetActive(superDefendObj, false);
            superCommonLabel.text = Utils.XLAT("mail_subject_mega_rally_defeat_defense");
        }
        else
        {
            NGUITools.SetActive(superCommon, false);
            NGUITools.SetActive(superRallyObj, false);
            NGUITools.SetActive(superDefendObj, false);
        }

        // A disastrous report shows only the disastrous root with the loser header and returns
        // below, so names, totals, boosts, layout and table repositioning are all skipped.
        NGUITools.SetActive(infogroup, !wrc.disastrous);
        NGUITools.SetActive(disastrous, wrc.disastrous);
        NGUITools.SetActive(artifactgroup, !wrc.disastrous);
        if (commonObj != null)
        {
            commonObj.transform.localPosition = offset;
        }
        if (wrc.disastrous)
        {
            BuilderFactory.Instance.HandyBuild(headerTexture, "Texture/GUI_Textures/mail_report_loser", null);
            return;
        }

        if (objAllianceWarNode != null)
        {
            NGUITools.SetActive(objAllianceWarNode, maildata.IsInAllianceWar());
        }

        // The description is fetched twice, once for the text and once to show the label's parent
        // only when it is non-empty; the wonder benefit tip follows the same pattern.
        if (ann2AllianceWarTip != null)
        {
            ann2AllianceWarTip.text = maildata.GetAnn2AllianceWarOreDescription();
            NGUITools.SetActive(ann2AllianceWarTip.transform.parent.gameObject, !string.IsNullOrEmpty(maildata.GetAnn2AllianceWarOreDescription()));
        }

        if (wonderBenefitTip != null)
        {
            wonderBenefitTip.text = maildata.GetWonderBenefitDescription();
            NGUITools.SetActive(wonderBenefitTip.transform.parent.gameObject, !string.IsNullOrEmpty(maildata.GetWonderBenefitDescription()));
        }

        // artifact
        if (wrc.artifact != 0)
        {
            // A non-zero artifact id is looked up in the artifact config for its image path and
            // name.
            ArtifactInfo awardinfo = ConfigManager.inst.DB_Artifact.Get(wrc.artifact);
            if (artifactIcon != null)
            {
                artifactIcon.SetData(awardinfo.ImagePath, new string[] { awardinfo.Name });
            }
        }
        // Overrides the visibility set from the disastrous flag above, so the group now depends
        // only on whether an artifact exists.
        NGUITools.SetActive(artifactgroup, !(0 == wrc.artifact));
            
        // switch define
        if (wrc.IsAttacker())
        {
            // The player's side is whichever role they had: its troop list becomes tLostList and
            // the opponent's becomes tKillList. Both leaders receive the full legend list from the
            // report.
            mytd = wrc.attacker;
            mytd.SetLegend(wrc.legend);
            othertd = wrc.defender;
            othertd.SetLegend(wrc.legend);
            tLostList = wrc.attacker_troop_detail;
            tKillList = wrc.defender_troop_detail;
        }
        else
        {
            mytd = wrc.defender;
            mytd.SetLegend(wrc.legend);
            othertd = wrc.attacker;
            othertd.SetLegend(wrc.legend);
            tLostList = wrc.defender_troop_detail;
            tKillList = wrc.attacker_troop_detail;
        }

        // Gives each troop detail in both lists only the legend entries whose uid matches that
        // troop's uid.
        SetLegends(tLostList, wrc.legend);
        SetLegends(tKillList, wrc.legend);

        // Acronyms are wrapped in parentheses, and a null acronym stays null, which string
        // concatenation treats as empty: acronym "AB" with name "Bob" gives "(AB)Bob", and no
        // acronym gives "Bob".
        string acronym = mytd.acronym != null ? "(" + mytd.acronym + ")": null;
        string otherAcronym = othertd.acronym != null ? "(" + othertd.acronym + ")" : null;

        string myName = string.Empty;
        string otherName = string.Empty;

        // The opponent's uid string is converted to a number here only to decide, for
        // cross-kingdom reports, whether the opponent's kingdom is appended.
        long uid = 0;
        DatabaseTools.UpdateData(othertd.uid, ref uid);
        // Anniversary reports and Merlin tower attack, revenge or gather reports that are not
        // against a monster translate names through XLAT and append ".K" plus the world id, so
        // world 12 gives a ".K12" suffix. An opponent uid above 6000000000 gets no kingdom suffix.
        if (maildata.type == MailType.MAIL_TYPE_ANNI_BATTLE_REPORT || ((maildata.IsInMerlinTowerAttack() || maildata.IsInMerlinTowerRevenge() || maildata.IsInMerlinTowerGather()) && !_isMerlinTowerFightMonster))
        {
            myName = acronym + Utils.XLAT(mytd.name) + ".K" + mytd.world_id;
            if (uid > 6000000000L)
            {
                otherName = otherAcronym + Utils.XLAT(othertd.name);
            }
            else
            {
                otherName = otherAcronym + Utils.XLAT(othertd.name) + ".K" + othertd.world_id;
            }
        }
        else
        {
            // Other reports use the raw names, except that Merlin trials translate the opponent's
            // name.
            myName = acronym + mytd.name;
            otherName = otherAcronym + othertd.name;
            if(_isMerlinTrials)
            {
                otherName = otherAcronym + Utils.XLAT(othertd.name);
            }
        }

        // Totals for the player's column come from tLostList and the opponent's from tKillList, so
        // the player's kills are computed from the player's own troop records.
        long myTotalPowerLost = wrc.CalculateAllPowerLost(tLostList);
        long otherTotalPowerLost = wrc.CalculateAllPowerLost(tKillList);

        long myTotalKills = wrc.CalculateAllTroopKill(tLostList);
        long otherTotalKills = wrc.CalculateAllTroopKill(tKillList);

        long myTotalNotGoods = wrc.CalculateAllTroopNotGood(tLostList);
        long otherTotalNotGoods = wrc.CalculateAllTroopNotGood(tKillList);

        long myTotalDeads = wrc.CalculateAllTroopLost(tLostList);
        long otherTotalDeads = wrc.CalculateAllTroopLost(tKillList);

        long myTotalWound = wrc.CalculateAllTroopWound(tLostList);
        long otherTotalWound = wrc.CalculateAllTroopWound(tKillList);

        long myTotalSurvive = wrc.CalculateAllTroopSurvive(tLostList);
        long otherTotalSurvive = wrc.CalculateAllTroopSurvive(tKillList);

        // Detail dictionaries for the troop detail popup, filled by reference from the same two
        // lists.
        wrc.SummarizeAllTroopDetail(tLostList, ref allmytroopdetail);
        wrc.SummarizeAllTroopDetail(tKillList, ref allothertroopdetail);

        wrc.SummarizeAllDragonDetail(tLostList, ref allmydragondetail);
        wrc.SummarizeAllDragonDetail(tKillList, ref allotherdragondetail);

        wrc.SummarizeAllLegendDetail(tLostList, ref allmylegenddetail);
        wrc.SummarizeAllLegendDetail(tKillList, ref allotherlegenddetail);


        // Boost comparison: each side's boosts are collected and zero entries dropped. Three
        // passes then give both lists the same (name, pri) pairs in the same order and set
        // isHigher and showArrow on the player's rows.
        var myboostdetail = new List<BoostInfo.Data>();
        var otherboostdetail = new List<BoostInfo.Data>();


        mytd.SummarizeBoostDetail(ref myboostdetail);
        othertd.SummarizeBoostDetail(ref otherboostdetail);

        myboostdetail.RemoveAll(x => x.enhance == 0);
        otherboostdetail.RemoveAll(x => x.enhance == 0);

        // Pass one: an opponent boost the player lacks is added to the player's list as a
        // zero-valued copy marked not higher and with an arrow. For example, an opponent boost of
        // 10 with no player entry gives a player row of 0. A matched row has its arrow cleared for
        // now, and a found entry with an empty name counts as missing.
        otherboostdetail.ForEach(x =>
        {
            var m =
             myboostdetail.Find(
                 y => y.name == x.name && y.pri == x.pri);
            if (m == null || string.IsNullOrEmpty(m.name))
            {
                m = new BoostInfo.Data(x);
                m.enhance = 0;
                m.isHigher = false;
                m.showArrow = true;
                myboostdetail.Add(m);
            }
            else
            {
                m.showArrow = false;
            }

        });
        // Pass two runs over the player's list, which now includes pass one's placeholders. A
        // player boost the opponent lacks gets a zero copy on the opponent's side and is marked
        // higher with an arrow. A matched row with value zero is marked lower with an arrow, and
        // other matches lose the arrow.
        myboostdetail.ForEach(x =>
        {
            var m =
                otherboostdetail.Find(
                    y => y.name == x.name && y.pri == x.pri);
            if (m == null || string.IsNullOrEmpty(m.name))
            {
                m = new BoostInfo.Data(x);
                m.enhance = 0;

                otherboostdetail.Add(m);

                x.isHigher = true;
                x.showArrow = true;
            }
            else
            {
                if (x.enhance == 0)
                {
                    x.isHigher = false;
                    x.showArrow = true; ;
                }
                else
                {
                    x.showArrow = false;
                }
            }
        });


        // Pass three compares matched pairs of the same sign that differ: among positive values
        // the larger is higher, and among negative values the smaller is higher, so -10 against -5
        // marks the player higher. Other pairs keep their earlier flags. The opponent's list is
        // rebuilt in the player's order so that row i on both sides is the same boost.
        var otherTemp = new List<BoostInfo.Data>();
        foreach (var myb in myboostdetail)
        {
            var temp = otherboostdetail.Find(x => x.name == myb.name && x.pri == myb.pri);
            if (temp != null && !string.IsNullOrEmpty(temp.name))
            {
                if (myb.enhance > 0 && temp.enhance > 0 && myb.enhance != temp.enhance)
                {
                    myb.isHigher = myb.enhance > temp.enhance;
                    myb.showArrow = true;
                }
                else if (myb.enhance < 0 && temp.enhance < 0 && myb.enhance != temp.enhance)
                {
                    myb.isHigher = myb.enhance < temp.enhance;
                    myb.showArrow = true;
                }
                otherTemp.Add(temp);
            }
        }

        otherboostdetail = otherTemp;

        // Non-disastrous reports use this header texture.
        if (headerTexture)
        {
            BuilderFactory.Instance.HandyBuild(headerTexture, "Texture/GUI_Textures/mail_report_winner", null);
        }
        if (coordinate)
        {
            coordinate.text = MapUtils.GetCoordinateString(wrc.k, wrc.x, wrc.y);
        }
        if (time)
        {
            time.text = Utils.FormatTimeForMail(mailtime);
        }

        
        // Left overview card; isNpc is true only when the leader has neither a portrait nor an
        // icon.
        var data1 = new WarOverview.Data();
        data1.name = ScriptLocalization.Get(myName, false);
        data1.icon = "Texture/Hero/Portrait_Icon/player_portrait_icon_" + mytd.portrait;
        data1.setIcon = mytd.icon;
        data1.lordTitleId = mytd.lord_title;
        data1.isNpc = string.IsNullOrEmpty(mytd.portrait) && string.IsNullOrEmpty(mytd.icon);
        data1.k = mytd.k;
        data1.x = mytd.x;
        data1.y = mytd.y;
        data1.powerlost = myTotalPowerLost;
        data1.dsht = mytd.dragon;
        data1.trooplost = myTotalNotGoods;
        data1.mylegend = mytd.legends;

        mywaroverview.SeedData(data1);


        var data2 = new WarOverview.Data();
        data2.name = ScriptLocalization.Get(otherName, false);
        data2.icon = "Texture/Hero/Portrait_Icon/player_portrait_icon_" + othertd.portrait;
        data2.isNpc = string.IsNullOrEmpty(othertd.portrait) && string.IsNullOrEmpty(othertd.icon);
        data2.setIcon = othertd.icon;
        data2.lordTitleId = othertd.lord_title;
        data2.k = othertd.k;
        data2.x = othertd.x;
        data2.y = othertd.y;
        data2.powerlost = otherTotalPowerLost;
        data2.dsht = othertd.dragon;
        data2.trooplost = otherTotalNotGoods;
        data2.mylegend = othertd.legends;

        // In alliance war the opponent's name also gets ".k" and its world id when that id is
        // positive.
        if (maildata.IsInAllianceWar() && othertd.world_id > 0)
        {
            data2.name = string.Format("{0}.k{1}", data2.name, othertd.world_id);
        }
        // For Merlin trials and Merlin tower monsters the opponent's uid is parsed as a config id,
        // with 0 used if parsing fails. The icon is replaced only when the config entry exists.
        if (_isMerlinTrials)
        {
            long id = 0;
            long.TryParse(othertd.uid, out id);
            MerlinTrialsMainInfo info = ConfigManager.inst.DB_MerlinTrialsMain.Get(id);
            if (info != null)
            {
                data2.icon = info.IconPath;
            }
            data2.isMerlinTrials = true;
        }
        else if (_isMerlinTowerFightMonster)
        {
            long _id = 0;
            long.TryParse(othertd.uid, out _id);
            MagicTowerMainInfo info = ConfigManager.inst.DB_MagicTowerMain.GetData(_id);
            if (info != null)
            {
                data2.icon = info.IconPath;
            }
            data2.isMerlinTower = true;
        }

        otherwaroverview.SeedData(data2);

        // A single Data instance is seeded for the player, then overwritten field by field and
        // seeded for the opponent.
        var data3 = new TroopOverview.Data();
        data3.kill = myTotalKills;
        data3.dragonAoeKill = mytd.dragon_skill_aoe_killed;
        data3.dead = myTotalDeads;
        data3.wounded = myTotalWound;
        data3.survived = myTotalSurvive;
        mytroopoverview.SeedData(data3);

        data3.kill = otherTotalKills;
        data3.dragonAoeKill = othertd.dragon_skill_aoe_killed;
        data3.dead = otherTotalDeads;
        data3.wounded = otherTotalWound;
        data3.survived = otherTotalSurvive;
        othertroopoverview.SeedData(data3);


        float totalHeight = 0;
        var line = NGUIMath.CalculateRelativeWidgetBounds(myboostinfo.transform).size.y;

        var h = line;

        var boostTotalPos = myboostinfo.transform.localPosition.y + h / 2;

        foreach (var mydetail in myboostdetail)
        {
            var prefab1 = PrefabManagerEx.Instance.Spawn(myboostinfo.gameObject, myboostinfo.transform.parent);
            pool.Add(prefab1);
            var boostData1 = prefab1.GetComponent<BoostInfo>();
            boostData1.SeedData(mydetail);

            h = NGUIMath.CalculateRelativeWidgetBounds(prefab1.transform).size.y + 15;
            totalHeight += h;
            boostTotalPos -= h / 2;
            var pos = myboostinfo.transform.localPosition;
            pos.y = boostTotalPos;
            prefab1.transform.localPosition = pos;
            boostTotalPos -= h / 2;
        }
        if (myboostdetail.Count != 0)
        {
            myboostbg.gameObject.SetActive(true);
            myboostbg.height = (int)totalHeight + (int)line / 2;
        }
        else
        {
            myboostbg.gameObject.SetActive(false);
        }

        totalHeight = 0;
        // The opponent's column repeats the layout from its own template's top, but reuses the
        // player template's height for the start offset and the background padding.
        var boostTotalPos2 = otherboostinfo.transform.localPosition.y + line / 2;
        foreach (var otherdetail in otherboostdetail)
        {
            var prefab2 = PrefabManagerEx.Instance.Spawn(otherboostinfo.gameObject, otherboostinfo.transform.parent);
            pool.Add(prefab2);
            var boostData2 = prefab2.GetComponent<BoostInfo>();
            boostData2.SeedData(otherdetail);

            h = NGUIMath.CalculateRelativeWidgetBounds(prefab2.transform).size.y + 15;
            totalHeight += h;
            boostTotalPos2 -= h / 2;
            var pos = otherboostinfo.transform.localPosition;
            pos.y = boostTotalPos2;
            prefab2.transform.localPosition = pos;
            boostTotalPos2 -= h / 2;
        }
        if (otherboostdetail.Count != 0)
        {
            otherboostbg.gameObject.SetActive(true);
            otherboostbg.height = (int)totalHeight + (int)line / 2;
        }
        else
        {
            otherboostbg.gameObject.SetActive(false);
        }

        // If either side has more than four parliament heroes, both player backgrounds are
        // enlarged together.
        if (mywaroverview.GetParliamentHeroCount() > 4 || otherwaroverview.GetParliamentHeroCount() > 4)
        {
            mywaroverview.UpdatePlayerBGHeight(true);
            otherwaroverview.UpdatePlayerBGHeight(true);
        }

        // Abyss reports show only the abyss root. Otherwise the anniversary type sets the casualty
        // text, Merlin tower defence or attack reports show the healed-troops notice, and any
        // other type hides both the Merlin notice and the casualty object.
        if (maildata.IsInAbyss())
        {
            rootAbyss.SetActive(true);
        }
        else
        {
            if (maildata.type == MailType.MAIL_TYPE_ANNI_BATTLE_REPORT)
            {
                casultyDes.text = Utils.XLAT("mail_1_year_tournament_casualty_description");
            }
            else if (maildata.IsInMerlinTowerDefense() || maildata.IsInMerlinTowerAttack())
            {
                // The healed percentage is 100 against players; against a tower monster it is (1 -
                // rescueRatio) * 100, so a ratio of 0.3 gives 70. With no config entry the
                // parameter is left out.
                Dictionary<string, string> para = new Dictionary<string, string>();
                if (!_isMerlinTowerFightMonster)
                {
                    para.Add("0", "100");
                }
                else
                {
                    long _id = 0;
                    long.TryParse(othertd.uid, out _id);
                    MagicTowerMainInfo info = ConfigManager.inst.DB_MagicTowerMain.GetData(_id);
                    if (info != null)
                    {
                        para.Add("0", ((1 - info.rescueRatio)*100).ToString());
                    }
                }
                labelMerlinTowerDefense.text = ScriptLocalization.GetWithPara("mail_pve_boss_troops_healed_description", para, true);
                NGUITools.SetActive(rootMerlinTowerDefense, true);
            }
            else
            {
                NGUITools.SetActive(rootMerlinTowerDefense, false);
                casultObj.SetActive(false);
            }
            rootAbyss.SetActive(false);
        }
        // Tower defence reports replace the resource reward panel with the tower reward item and
        // set CustomStyle.
        if (maildata.IsInMerlinTowerDefense())
        {
            CustomStyle = true;
            merlinTowerWarReportItem.SetData(maildata.data);
            NGUITools.SetActive(rootMerlinTowerDefenseReward, true);
            NGUITools.SetActive(rootResouces, false);
        }
        else
        {
            NGUITools.SetActive(rootMerlinTowerDefenseReward, false);
            NGUITools.SetActive(rootResouces, true);
        }

        // The button group is placed after the rows exist so that the boost group's bounds include
        // them. The templates are hidden after that, and then the table and scroll view are
        // repositioned.
        ArrangeLayout();

        HideTemplate(true);

        table.Reposition();
        sv.ResetPosition();
    }
		
    /// <summary>
    /// Does nothing when _legends is null. Otherwise each troop's list is cleared or created and
    /// then refilled, so repeated calls do not duplicate entries. Each legend must carry a "uid"
    /// key, because a missing key yields null and ToString would throw.
    /// </summary>
    public void SetLegends(List<TroopDetail> troops, List<Hashtable> _legends)
    {
        for (int i = 0; i < troops.Count; i++)
        {
            if (_legends != null)
            {
                if (troops[i].legends != null)
                {
                    troops[i].legends.Clear();
                }
                else
                {
                    troops[i].legends = new List<Hashtable>();
                }
                foreach (var item in _legends)
                {
                    if (item["uid"].ToString() == troops[i].uid.ToString())
                    {
                        troops[i].legends.Add(item);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Both branches pass the same dictionary instances, only reordered, so the detail popup
    /// receives attacker data first whatever role the player had.
    /// </summary>
    public void OnLoadTroopDetail()
    {
        WarReportDetail.Parameter parameter = new WarReportDetail.Parameter();
        if (wrc.IsAttacker())
        {
            parameter.pattackertroopdetail = allmytroopdetail;
            parameter.pdefendertroopdetail = allothertroopdetail;
            parameter.pattackerdragon = allmydragondetail;
            parameter.pdefenderdragon = allotherdragondetail;
            parameter.pattackerlegend = allmylegenddetail;
            parameter.pdefenderlegend = allotherlegenddetail;
        }
        else
        {
            parameter.pattackertroopdetail = allothertroopdetail;
            parameter.pdefendertroopdetail = allmytroopdetail;
            parameter.pattackerdragon = allotherdragondetail;
            parameter.pdefenderdragon = allmydragondetail;
            parameter.pattackerlegend = allotherlegenddetail;
            parameter.pdefenderlegend = allmylegenddetail;
        }
        parameter.showLegend = _showLegend;
        UIManager.inst.OpenPopup("Report/WarReportDetail", parameter);
    }

    /// <summary>
    /// Moves the button group directly under the boost group: its y becomes the group's y minus the
    /// group's measured height, so -200 and 130 give -330. The scroll view then recalculates.
    /// </summary>
    private void ArrangeLayout()
    {
        var paY = boostdetailGroup.transform.localPosition.y;
        var bo = NGUIMath.CalculateRelativeWidgetBounds(boostdetailGroup.transform);
        var h = bo.size.y;
        var posbtn = btnGroup.transform.localPosition;
        posbtn.y = paY - h;
        btnGroup.transform.localPosition = posbtn;

        sv.UpdatePosition();
    }

    /// <summary>
    /// Runs on hide. It resets the scroll view, makes its rigidbody kinematic without gravity when
    /// one exists, re-enables the templates so the next Init can measure and clone them, and
    /// returns each spawned row to PrefabManagerEx after unparenting it.
    /// </summary>
    private void Reset()
    {
        sv.ResetPosition();

        var rigi = sv.transform.GetComponent<Rigidbody>();
        if (null != rigi)
        {
            rigi.isKinematic = true;
            rigi.useGravity = false;
        }
        HideTemplate(false);
        foreach (var item in pool)
        {
            item.transform.parent = null;
            PrefabManagerEx.Instance.Destroy(item);
        }
        pool.Clear();
    }

    /// <summary>
    /// The templates stay in the hierarchy as clone sources; Init hides them once the report is
    /// laid out.
    /// </summary>
    private void HideTemplate(bool hide)
    {
        myboostinfo.gameObject.SetActive(!hide);
        otherboostinfo.gameObject.SetActive(!hide);
    }

    /// <summary>
    /// Converts the player's stored k, x and y to ints, each starting at 0, and jumps there; mytd
    /// must have been set by Init.
    /// </summary>
    public void GotoMycity()
    {
        int k = 0;
        int x = 0;
        int y = 0;

        DatabaseTools.UpdateData(mytd.k, ref k);
        DatabaseTools.UpdateData(mytd.x, ref x);
        DatabaseTools.UpdateData(mytd.y, ref y);

        GoToTargetPlace(k, x, y);
    }

    /// <summary>
    /// Same as GotoMycity, but for the opponent's location.
    /// </summary>
    public void GotoEnemycity()
    {
        int k = 0;
        int x = 0;
        int y = 0;

        DatabaseTools.UpdateData(othertd.k, ref k);
        DatabaseTools.UpdateData(othertd.x, ref x);
        DatabaseTools.UpdateData(othertd.y, ref y);

        GoToTargetPlace(k, x, y);
    }

    /// <summary>
    /// The base handler runs first and canShare is checked after it. Rally-type reports and plain
    /// PvP or anniversary reports each post a chat message naming the opponent. Rally messages pick
    /// a mega-rally or normal key from super_rally, and any other mail type posts nothing.
    /// </summary>
    public override void OnShareBtnClicked()
    {
        base.OnShareBtnClicked();
        if (!canShare)
        {
            return;
        }
        if (maildata.type == MailType.MAIL_TYPE_RALLY_BATTLE_REPORT || maildata.type == MailType.MAIL_TYPE_PVP_BE_SUPER_RALLIED || maildata.type == MailType.MAIL_TYPE_SUPER_RALLY_BATTLE_REPORT)
        {
            if (wrc.IsAttacker())
            {
                var defacronym = wrc.defender.acronym != null ? "(" + wrc.defender.acronym + ")" : null;
                string name = defacronym + wrc.defender.name;
                string txt = string.Empty;
                if (wrc.super_rally)
                {
                    txt = "chat_alliance_battle_report_mega_rally_attack_description";
                }else
                {
                    txt = "chat_alliance_battle_report_rally_attack_description";
                }

                ChatMessageManager.SendWarReport_Rally(maildata.mailID, PlayerData.inst.uid, name, txt, wrc.IsWinner());
            }
            else
            {
                var attacronym = wrc.attacker.acronym != null ? "(" + wrc.attacker.acronym + ")" : null;
                string name = attacronym + wrc.attacker.name;
                string txt = string.Empty;
                if (wrc.super_rally)
                {
                    txt = "chat_alliance_battle_report_mega_rally_defense_description";
                }
                else
                {
                    txt = "chat_alliance_battle_report_rally_defense_description";
                }

                ChatMessageManager.SendWarReport_BeRally(maildata.mailID, PlayerData.inst.uid, name, txt, wrc.IsWinner());
            }
        }
        else if (maildata.type == MailType.MAIL_TYPE_PVP_BATTLE_REPORT || maildata.type == MailType.MAIL_TYPE_ANNI_BATTLE_REPORT)
        {
            
            if (wrc.IsAttacker())
            {
                var defacronym = wrc.defender.acronym != null ? "(" + wrc.defender.acronym + ")" : null;
                string name = defacronym + wrc.defender.name;
                ChatMessageManager.SendWarReport_Attack(maildata.mailID, PlayerData.inst.uid, name, wrc.IsWinner());
            }
            else
            {
                var attacronym = wrc.attacker.acronym != null ? "(" + wrc.attacker.acronym + ")" : null;
                string name = attacronym + wrc.attacker.name;
                ChatMessageManager.SendWarReport_BeAttack(maildata.mailID, PlayerData.inst.uid, name, wrc.IsWinner());
            }
        }
    }
    /// <summary>
    /// Round-trips the parameter hashtable through JSON so JsonFx can build a typed WarReport, then
    /// runs Init on its data.
    /// </summary>
    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        string hash = Utils.Object2Json(param.hashtable);
        WarReport mailreport = JsonReader.Deserialize<WarReport>(hash);
        wrc = mailreport.data;
        Init();

    }

    /// <summary>
    /// Clears spawned rows and restores the templates after the base hide.
    /// </summary>
    public override void OnHide(UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);
        Reset();
    }
}
