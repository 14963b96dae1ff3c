/*
 * Shows a battle report popup for a defeated alliance 1v1 monster. OnShow runs the base show,
 * turns the "data" entry of dtm.hashtable into a typed report held in abrc, and then calls Init,
 * which fills the title, header texture, subtitle and the two icons from that report and the
 * monster's config row. OnHide runs the base hide and then Reset, which rewinds the scroll view
 * and destroys each pooled object. GotoMycity reads its target from the same abrc, so it depends
 * on OnShow having run first.
 */
using System.Collections.Generic;
using DB;
using UI;
using UnityEngine;

public class Alliance1v1HighMonsterReportPopup : BaseReportPopup
{
    private AllianceBossReportContent abrc;

    public UIScrollView sv;
    public Icon leader;
    public Icon reward;
    public UILabel content;

    private const string bossiconpath = "Texture/GUI_Textures/";

    private List<GameObject> pool = new List<GameObject>();

    private void Init()
    {
        // The monster row is looked up by the defender's uid. If no row matches, Init stops here
        // and leaves the title, labels and icons as they were.
        Alliance1v1MonsterInfo monsterInfo = ConfigManager.inst.DB_Alliance1v1Monster.Get(abrc.defender.uid);
        if(monsterInfo == null)
            return;
        //标题
        title.text = I2.Loc.ScriptLocalization.GetWithMultyContents("mail_title_alliance_fight_attack_monster_complete", true, monsterInfo.LocName);
        //胜利标题
        BuilderFactory.Instance.HandyBuild(headerTexture, "Texture/GUI_Textures/mail_report_winner", null, true, false, string.Empty);
        //副标题
        content.text = I2.Loc.ScriptLocalization.GetWithMultyContents("mail_subject_alliance_fight_attack_monster_complete", true, abrc.defender.coin.ToString(), I2.Loc.ScriptLocalization.Get("marketplace_alliance_fight_coin", true));
        //奖励
        leader.SetData(monsterInfo.ImagePath, monsterInfo.LocName, abrc.site);
        // The reward icon always shows the alliance fight coin, with the defender's coin value as
        // its count.
        reward.SetData("Texture/ItemIcons/marketplace_alliance_fight_coin", I2.Loc.ScriptLocalization.Get("marketplace_alliance_fight_coin", true), abrc.defender.coin.ToString());

        HideTemplate(true);
    }

    private void Reset()
    {
        sv.ResetPosition();
        Rigidbody rbody = sv.transform.GetComponent<Rigidbody>();
        if (null != rbody)
        {
            // These settings stop a Rigidbody on the scroll view from falling under gravity or
            // being moved by physics after the position reset.
            rbody.isKinematic = true;
            rbody.useGravity = false;
        }
        HideTemplate(false);

        foreach (var it in pool)
        {
            // Each pooled object is detached from its parent and then handed to PrefabManagerEx.
            // The list is emptied afterward so the next show starts with no entries.
            it.transform.parent = null;
            PrefabManagerEx.Instance.Destroy(it);
        }
        pool.Clear();
    }
 
    private void HideTemplate(bool hide)
    {
    }

    public void GotoMycity()
    {
        int alliance = 0;
        int x = 0;
        int y = 0;
        // The alliance comes from the attacker's k field and the point comes from the report's x
        // and y. All three start at zero before UpdateData fills them by reference.
        DatabaseTools.UpdateData(abrc.attacker.k, ref alliance);
        DatabaseTools.UpdateData(abrc.x, ref x);
        DatabaseTools.UpdateData(abrc.y, ref y);

        GoToTargetPlace(alliance, x, y);
    }

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        // The payload goes through JSON twice: the hashtable entry is written out as a string and
        // then read back as AllianceBossReportContent.
        string hash = Utils.Object2Json(dtm.hashtable["data"]);
        D.Log("AllianceBoss report content " + hash);
        abrc = Pathfinding.Serialization.JsonFx.JsonReader.Deserialize<AllianceBossReportContent>(hash);
        Init();
    }

    public override void OnHide(UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);
        Reset();
    }
}
