/*
 * Shows the report of an alliance 1v1 monster battle. OnShow takes the mail's "data" entry, turns
 * it into JSON, reads it back as an AllianceBossReportContent and calls Init. Init fills the
 * attacker, boss and troop icons, the damage labels, the HP bar and the title from that content
 * and from the monster config. Reset on hide scrolls back and destroys whatever pool holds.
 */
using DB;
using I2.Loc;
using Pathfinding.Serialization.JsonFx;
using System.Collections.Generic;
using UI;
using UnityEngine;

public class Alliance1v1MidMonsterReportPopup : BaseReportPopup
{
	/// <summary>
	/// Set in OnShow; Init and both Goto handlers read it.
	/// </summary>
	private AllianceBossReportContent abrc;
	private List<UnityEngine.GameObject> pool = new List<UnityEngine.GameObject>();
	public UIScrollView sv;
	public Icon leader;
	public Icon boss;
	public Icon troops;
	public UnityEngine.GameObject trooptemplate;
	public UILabel content;
	public UILabel rewardInfo;
	public UILabel monstername;
	public UILabel hurtinfo;
	public UILabel hp;
	public UIProgressBar bloodbar;
	private const string bossiconpath = "Texture/GUI_Textures/";

	/// <summary>
	/// When the defender uid has no Alliance1v1Monster config entry, nothing is filled.
	/// </summary>
	private void Init()
	{
		Alliance1v1MonsterInfo alliance1v1MonsterInfo = ConfigManager.inst.DB_Alliance1v1Monster.Get(this.abrc.defender.uid);
		if (alliance1v1MonsterInfo == null)
		{
		}
		else
		{
			BuilderFactory.Instance.HandyBuild(this.headerTexture, "Texture/GUI_Textures/mail_report_winner", null, true, false, string.Empty);
			this.content.text = this.dtm.mail.GetBodyString();
			this.leader.SetData("Texture/Hero/Portrait_Icon/player_portrait_icon_" + this.abrc.attacker.portrait, this.abrc.attacker.icon, (long)this.abrc.attacker.lord_title, new string[]
			{
				this.abrc.attacker.fullname,
				this.abrc.attacker.site2
			});
			this.boss.SetData(alliance1v1MonsterInfo.ImagePath, new string[]
			{
				ScriptLocalization.Get(alliance1v1MonsterInfo.LocName, true),
				this.abrc.site,
				ScriptLocalization.GetWithMultyContents("event_alliance_fight_monster_escape_time", true, new string[]
				{
					Utils.FormatTime(this.abrc.defender.vanished_time, false, false, true)
				})
			});
			// The stage background comes from the AllianceBoss config, looked up with the uid cast
			// to int. It is only drawn when both that entry and the icon background exist.
			AllianceBossInfo allianceBossInfo = ConfigManager.inst.DB_AllianceBoss.Get((int)this.abrc.defender.uid);
			if (allianceBossInfo != null && this.boss.iconBackground != null)
			{
				BuilderFactory.Instance.HandyBuild(this.boss.iconBackground, allianceBossInfo.StageImagePath, null, true, true, string.Empty);
			}
			// A zero original troop count falls back to the starting troop count.
			if (this.abrc.defender.original_total_troops == 0L)
			{
				this.abrc.defender.original_total_troops = this.abrc.defender.start_total_troops;
			}
			this.monstername.text = ScriptLocalization.GetWithMultyContents("monster_alliance_fight_remain_hp", false, new string[]
			{
				alliance1v1MonsterInfo.LocName
			});
			this.hurtinfo.text = ScriptLocalization.GetWithMultyContents("mail_title_kill_alliance_fight_monster", true, new string[]
			{
				((float)this.abrc.defender.hurt / (float)this.abrc.defender.hp_max).ToString() + "%"
			});
			// hp_per counts hundredths of a percent, e.g. 4200 shows "42%" and sets the bar to
			// 0.42.
			this.hp.text = (this.abrc.defender.hp_per / 100f).ToString() + "%";
			this.rewardInfo.text = ScriptLocalization.GetWithMultyContents("mail_subject_alliance_fight_monster_battle", true, new string[]
			{
				alliance1v1MonsterInfo.LocName,
				this.abrc.defender.hpreduced
			});
			// These two assignments replace the hurtinfo and monstername texts set above, so the
			// labels end up showing the alliance's and the opponent's total damage.
			this.hurtinfo.text = ScriptLocalization.GetWithMultyContents("monster_alliance_fight_alliance_total_damage", true, new string[]
			{
				this.abrc.defender.alliance_damage.ToString()
			});
			this.monstername.text = ScriptLocalization.GetWithMultyContents("monster_alliance_fight_opponent_total_damage", true, new string[]
			{
				this.abrc.defender.opp_alliance_damage.ToString()
			});
			this.bloodbar.value = this.abrc.defender.hp_per / 10000f;
			this.title.text = ScriptLocalization.GetWithMultyContents("mail_title_alliance_fight_monster_battle", true, new string[]
			{
				alliance1v1MonsterInfo.LocName
			});
			// The troop icon gets the attacker's name, a blank line, the starting troop count and
			// the kill count.
			this.troops.SetData("Texture/Hero/Portrait_Icon/player_portrait_icon_" + this.abrc.attacker.portrait, new string[]
			{
				this.abrc.attacker.fullname,
				string.Empty,
				this.abrc.attacker.start_total_troops.ToString(),
				this.abrc.attacker.kill_troops.ToString()
			});
			this.HideTemplate(true);
		}
	}

	private void Reset()
	{
		this.sv.ResetPosition();
		UnityEngine.Rigidbody component = this.sv.transform.GetComponent<UnityEngine.Rigidbody>();
		if (null != component)
		{
			component.isKinematic = true;
			component.useGravity = false;
		}
		this.HideTemplate(false);
		foreach (UnityEngine.GameObject current in this.pool)
		{
			current.transform.parent = null;
			PrefabManagerEx.Instance.Destroy(current);
		}
		this.pool.Clear();
	}

	private void HideTemplate(bool hide)
	{
	}

	/// <summary>
	/// Converts the attacker's k, x and y to ints and moves the map there.
	/// </summary>
	public void GotoMycity()
	{
		int k = 0;
		int x = 0;
		int y = 0;
		DatabaseTools.UpdateData(this.abrc.attacker.k, ref k);
		DatabaseTools.UpdateData(this.abrc.attacker.x, ref x);
		DatabaseTools.UpdateData(this.abrc.attacker.y, ref y);
		this.GoToTargetPlace(k, x, y);
	}

	/// <summary>
	/// Uses the attacker's k with the report's own x and y.
	/// </summary>
	public void GotoOthercity()
	{
		int k = 0;
		int x = 0;
		int y = 0;
		DatabaseTools.UpdateData(this.abrc.attacker.k, ref k);
		DatabaseTools.UpdateData(this.abrc.x, ref x);
		DatabaseTools.UpdateData(this.abrc.y, ref y);
		this.GoToTargetPlace(k, x, y);
	}

	public override void OnShow(UIControler.UIParameter orgParam)
	{
		base.OnShow(orgParam);
		// Only the "data" entry of the mail hashtable is read as the report content.
		string s = Utils.Object2Json(this.dtm.hashtable["data"]);
		D.Log("AllianceBoss report content " + s, new object[0]);
		this.abrc = JsonReader.Deserialize<AllianceBossReportContent>(s);
		this.Init();
	}

	public override void OnHide(UIControler.UIParameter orgParam)
	{
		base.OnHide(orgParam);
		this.Reset();
	}
}
