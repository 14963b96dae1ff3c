/*
 * Shows the report of a fight against an alliance 1v1 monster. OnShow turns the mail's hashtable
 * into JSON, reads it back as a WarReport and hands its content to Init. Init fills the monster's
 * HP labels and bar. Unless the report is disastrous, it also decides which side belongs to the
 * viewer, works out each side's losses and kills, and builds two boost lists whose rows line up
 * for comparison. The troop, dragon and legend summaries Init builds are kept in fields so that
 * OnLoadTroopDetail can later hand them, mapped back to attacker and defender, to the detail
 * popup. Boost rows spawned by Init are tracked in pool, and OnHide calls Reset to destroy them
 * and show the row templates again.
 */
using DB;
using I2.Loc;
using Pathfinding.Serialization.JsonFx;
using System;
using System.Collections;
using System.Collections.Generic;
using UI;
using UnityEngine;

public class Alliance1v1LowMonsterReportPopup : BaseReportPopup
{
	/// <summary>
	/// Rows spawned from the two boost templates during Init; Reset detaches and destroys each one,
	/// then empties the list.
	/// </summary>
	private List<UnityEngine.GameObject> pool = new List<UnityEngine.GameObject>();
	/// <summary>
	/// Set in OnShow before Init runs; Init, OnLoadTroopDetail and the buttons all read from it, so
	/// none of them may run before OnShow.
	/// </summary>
	private WarReportContent wrc;
	public UIScrollView sv;
	public WarOverview mywaroverview;
	public WarOverview otherwaroverview;
	public TroopOverview mytroopoverview;
	public TroopOverview othertroopoverview;
	public UnityEngine.GameObject boostdetailGroup;
	public BoostInfo myboostinfo;
	public BoostInfo otherboostinfo;
	public UISprite myboostbg;
	public UISprite otherboostbg;
	public UnityEngine.GameObject btnGroup;
	public UILabel rewardInfo;
	public UILabel monstername;
	public UILabel hurtinfo;
	public UILabel hp;
	public UIProgressBar bloodbar;
	public UITable table;
	public float gapX = 100f;
	/// <summary>
	/// The viewer's side and the opposing side, picked from attacker and defender in Init's
	/// non-disastrous branch; GotoMycity and GotoEnemycity read their coordinates.
	/// </summary>
	protected TroopLeader mytd;
	protected TroopLeader othertd;
	protected bool _isMerlinTrials;
	protected bool _isMerlinTowerFightMonster;
	/// <summary>
	/// Viewer-side and opposing-side troop summaries filled by Init; OnLoadTroopDetail passes them
	/// as attacker or defender data depending on IsAttacker. The dragon and legend dictionaries
	/// below follow the same pairing.
	/// </summary>
	private Dictionary<string, Dictionary<string, List<SoldierInfo.Data>>> allmytroopdetail = new Dictionary<string, Dictionary<string, List<SoldierInfo.Data>>>();
	private Dictionary<string, Dictionary<string, List<SoldierInfo.Data>>> allothertroopdetail = new Dictionary<string, Dictionary<string, List<SoldierInfo.Data>>>();
	private Dictionary<string, Hashtable> allmydragondetail = new Dictionary<string, Hashtable>();
	private Dictionary<string, Hashtable> allotherdragondetail = new Dictionary<string, Hashtable>();
	private Dictionary<string, List<Hashtable>> allmylegenddetail = new Dictionary<string, List<Hashtable>>();
	private Dictionary<string, List<Hashtable>> allotherlegenddetail = new Dictionary<string, List<Hashtable>>();
	/// <summary>
	/// Passed unchanged to the troop detail popup as its showLegend flag.
	/// </summary>
	protected bool _showLegend = true;

	private void Init()
	{
		List<IconData> rewardIcons = new List<IconData>();
		this.wrc.SummarizeResourceReward(ref rewardIcons);
		bool isWinner = this.wrc.IsWinner();
		// The defender uid is parsed as a long to find the monster config; a non-numeric uid
		// throws here, and a missing entry returns before anything is filled.
		Alliance1v1MonsterInfo alliance1v1MonsterInfo = ConfigManager.inst.DB_Alliance1v1Monster.Get(long.Parse(this.wrc.defender.uid));
		if (alliance1v1MonsterInfo == null)
		{
			return;
		}
		this.monstername.text = ScriptLocalization.GetWithMultyContents("monster_alliance_fight_remain_hp", false, new string[]
		{
			alliance1v1MonsterInfo.LocName
		});
		// Damage share as a percent with the "F" format, e.g. hurt 2500 of hp_max 10000 gives
		// "25.00%".
		this.hurtinfo.text = ScriptLocalization.GetWithMultyContents("mail_title_kill_alliance_fight_monster", true, new string[]
		{
			this.wrc.defender.hurt.ToString(),
			((float)this.wrc.defender.hurt / this.wrc.defender.hp_max * 100f).ToString("F") + "%"
		});
		// hp_per counts hundredths of a percent, e.g. 7550 shows "75.5%" and sets the bar below to
		// 0.755.
		this.hp.text = (this.wrc.defender.hp_per / 100f).ToString() + "%";
		// When the monster's HP is at 0, the defender's score is shown twice, once as individual
		// points and once as alliance points; otherwise a fixed subject text is shown.
		if (this.wrc.defender.hp_per == 0L)
		{
			this.rewardInfo.text = string.Concat(new object[]
			{
				ScriptLocalization.Get("id_individual_points", true),
				this.wrc.defender.score,
				"   ",
				ScriptLocalization.Get("id_alliance_points", true),
				this.wrc.defender.score
			});
		}
		else
		{
			this.rewardInfo.text = ScriptLocalization.Get("mail_subject_attack_alliance_fight_monster", true);
		}
		this.bloodbar.value = this.wrc.defender.hp_per / 10000f;
		List<TroopDetail> myTroops = null;
		List<TroopDetail> otherTroops = null;
		long dragonId = 0L;
		if (this.wrc.attacker != null)
		{
			dragonId = this.wrc.attacker.incr_peace_shield_cd_time;
		}
		// Dragon XP is always added when dragon attributes exist; dark power is added if the
		// report is disastrous or the viewer attacked, otherwise light power.
		if (this.wrc.dragon_attr != null)
		{
			IconData item = new IconData("Texture/ItemIcons/item_dragon_exp", new string[]
			{
				"+" + this.wrc.dragon_attr.dragon_exp,
				ScriptLocalization.Get("id_dragon_xp", true)
			});
			rewardIcons.Add(item);
			if (this.wrc.disastrous || this.wrc.IsAttacker())
			{
				IconData item2 = new IconData("Texture/Dragon/icon_dragon_power_dark", new string[]
				{
					"+" + this.wrc.dragon_attr.dark,
					ScriptLocalization.Get("id_dragon_dark_power", true)
				});
				rewardIcons.Add(item2);
			}
			else
			{
				IconData item3 = new IconData("Texture/Dragon/icon_dragon_power_light", new string[]
				{
					"+" + this.wrc.dragon_attr.light,
					ScriptLocalization.Get("id_dragon_light_power", true)
				});
				rewardIcons.Add(item3);
			}
		}
		// A disastrous report only draws the loser header; this call sets no sides, overviews,
		// boost rows or summaries.
		if (this.wrc.disastrous)
		{
			BuilderFactory.Instance.HandyBuild(this.headerTexture, "Texture/GUI_Textures/mail_report_loser", null, true, true, string.Empty);
		}
		else
		{
			// Maps attacker and defender onto "my" and "other" so all code below can work from the
			// viewer's point of view.
			if (this.wrc.IsAttacker())
			{
				this.mytd = this.wrc.attacker;
				this.mytd.SetLegend(this.wrc.legend);
				this.othertd = this.wrc.defender;
				this.othertd.SetLegend(this.wrc.legend);
				myTroops = this.wrc.attacker_troop_detail;
				otherTroops = this.wrc.defender_troop_detail;
			}
			else
			{
				this.mytd = this.wrc.defender;
				this.mytd.SetLegend(this.wrc.legend);
				this.othertd = this.wrc.attacker;
				this.othertd.SetLegend(this.wrc.legend);
				myTroops = this.wrc.defender_troop_detail;
				otherTroops = this.wrc.attacker_troop_detail;
			}
			// Gives each troop the legend entries whose uid matches its own.
			this.SetLegends(myTroops, this.wrc.legend);
			this.SetLegends(otherTroops, this.wrc.legend);
			// Wraps an alliance acronym in brackets; a null acronym adds nothing to the
			// concatenated name.
			string myAcronym = (this.mytd.acronym == null) ? null : ("(" + this.mytd.acronym + ")");
			string otherAcronym = (this.othertd.acronym == null) ? null : ("(" + this.othertd.acronym + ")");
			string myName = string.Empty;
			string monsterName = string.Empty;
			long otherUid = 0L;
			DatabaseTools.UpdateData(this.othertd.uid, ref otherUid);
			// For example, acronym "ABC" and world_id 12 give "(ABC)" + the converted name +
			// ".K12".
			myName = myAcronym + Utils.XLAT(this.mytd.name) + ".K" + this.mytd.world_id;
			monsterName = alliance1v1MonsterInfo.LocName;
			// Per-side totals worked out by the report content from each troop list; the viewer
			// values go to mywaroverview and mytroopoverview, the opposing values to the other
			// pair.
			long powerLost = this.wrc.CalculateAllPowerLost(myTroops);
			long powerLost2 = this.wrc.CalculateAllPowerLost(otherTroops);
			long totalKill = this.wrc.CalculateAllTroopKill(myTroops);
			long totalKill2 = this.wrc.CalculateAllTroopKill(otherTroops);
			long notGood = this.wrc.CalculateAllTroopNotGood(myTroops);
			long notGood2 = this.wrc.CalculateAllTroopNotGood(otherTroops);
			long dead2 = this.wrc.CalculateAllTroopLost(myTroops);
			long dead = this.wrc.CalculateAllTroopLost(otherTroops);
			long wounded = this.wrc.CalculateAllTroopWound(myTroops);
			long wounded2 = this.wrc.CalculateAllTroopWound(otherTroops);
			long survived = this.wrc.CalculateAllTroopSurvive(myTroops);
			long survived2 = this.wrc.CalculateAllTroopSurvive(otherTroops);
			// These summaries are stored in fields rather than locals because OnLoadTroopDetail
			// reads them after Init returns.
			this.wrc.SummarizeAllTroopDetail(myTroops, ref this.allmytroopdetail);
			this.wrc.SummarizeAllTroopDetail(otherTroops, ref this.allothertroopdetail);
			this.wrc.SummarizeAllDragonDetail(myTroops, ref this.allmydragondetail);
			this.wrc.SummarizeAllDragonDetail(otherTroops, ref this.allotherdragondetail);
			this.wrc.SummarizeAllLegendDetail(myTroops, ref this.allmylegenddetail);
			this.wrc.SummarizeAllLegendDetail(otherTroops, ref this.allotherlegenddetail);
			List<BoostInfo.Data> myBoostDetail = new List<BoostInfo.Data>();
			List<BoostInfo.Data> otherBoostDetail = new List<BoostInfo.Data>();
			this.mytd.SummarizeBoostDetail(ref myBoostDetail);
			this.othertd.SummarizeBoostDetail(ref otherBoostDetail);
			//只保留有意义的数据
			myBoostDetail.RemoveAll(x => x.enhance == 0);
			otherBoostDetail.RemoveAll(x => x.enhance == 0);
			// Gives the viewer list an entry for every opposing boost, matched on both name and
			// pri. A boost the viewer lacks is added as a copy with enhance 0, shown with a down
			// arrow, and a matched one has its arrow hidden. Example: my {A:10} and other {B:5}
			// make my {A:10, B:0}.
			otherBoostDetail.ForEach(delegate(BoostInfo.Data x)
			{
				BoostInfo.Data data = myBoostDetail.Find((BoostInfo.Data y) => y.name == x.name && y.pri == x.pri);
				if ((null == data) || (string.IsNullOrEmpty(data.name)))
				{
					data = new BoostInfo.Data(x);
					data.enhance = 0;
					data.isHigher = false;
					data.showArrow = true;
					myBoostDetail.Add(data);
				}
				else
				{
					data.showArrow = false;
				}
			});
			// The reverse pass: each viewer boost missing on the other side is added there with
			// enhance 0 and marked higher for the viewer. A matched viewer entry with enhance 0 is
			// marked lower. Continuing the example: other becomes {B:5, A:0}, A is higher, B is
			// lower.
			myBoostDetail.ForEach(delegate(BoostInfo.Data x)
			{
				BoostInfo.Data data = otherBoostDetail.Find((BoostInfo.Data y) => y.name == x.name && y.pri == x.pri);
				if ((null == data) || (string.IsNullOrEmpty(data.name)))
				{
					data = new BoostInfo.Data(x);
					data.enhance = 0;
					otherBoostDetail.Add(data);
					x.isHigher = true;
					x.showArrow = true;
				}
				else
				{
					if (0 == x.enhance)
					{
						x.isHigher = false;
						x.showArrow = true;
					}
					else
					{
						x.showArrow = false;
					}
				}
			});
			// Rebuilds the opposing list in the viewer list's order so that row i on both sides is
			// the same boost. Where both values are nonzero, share a sign and differ, the arrow is
			// recomputed: for positives the larger wins, and for negatives the more negative
			// counts as higher (e.g. -10 against -5 gives isHigher true). In the example, other
			// ends as {A:0, B:5}.
			List<BoostInfo.Data> orderedOtherBoosts = new List<BoostInfo.Data>();
			foreach (BoostInfo.Data current in myBoostDetail)
			{
				BoostInfo.Data data = otherBoostDetail.Find((BoostInfo.Data x) => x.name == current.name && x.pri == current.pri);
				if ((null != data) && (!string.IsNullOrEmpty(data.name)))
				{
					if (0 < current.enhance && 0 < data.enhance && current.enhance != data.enhance)
					{
						current.isHigher = (current.enhance > data.enhance);
						current.showArrow = true;
					}
					else if (0 > current.enhance && 0 > data.enhance && current.enhance != data.enhance)
					{
						current.isHigher = (current.enhance < data.enhance);
						current.showArrow = true;
					}
					orderedOtherBoosts.Add(data);
				}
			}
			otherBoostDetail = orderedOtherBoosts;
			// The winner header, coordinates and time are only set when their widgets are assigned
			// in the prefab.
			if (this.headerTexture)
			{
				BuilderFactory.Instance.HandyBuild(this.headerTexture, "Texture/GUI_Textures/mail_report_winner", null, true, true, string.Empty);
			}
			if (this.coordinate)
			{
				this.coordinate.text = MapUtils.GetCoordinateString(this.wrc.k, this.wrc.x, this.wrc.y);
			}
			if (this.time)
			{
				this.time.text = Utils.FormatTimeForMail(this.mailtime);
			}
			// One overview record per side. The monster's name and icon come from the config, and
			// the name gets ".k" plus the world id in an alliance war when world_id is positive.
			WarOverview.Data data2 = new WarOverview.Data();
			data2.name = myName;
			data2.icon = "Texture/Hero/Portrait_Icon/player_portrait_icon_" + this.mytd.portrait;
			data2.setIcon = this.mytd.icon;
			data2.lordTitleId = this.mytd.lord_title;
			data2.isNpc = (string.IsNullOrEmpty(this.mytd.portrait) && string.IsNullOrEmpty(this.mytd.icon));
			data2.k = this.mytd.k;
			data2.x = this.mytd.x;
			data2.y = this.mytd.y;
			data2.powerlost = powerLost;
			data2.dsht = this.mytd.dragon;
			data2.trooplost = notGood;
			data2.mylegend = this.mytd.legends;
			this.mywaroverview.SeedData(data2);
			data2 = new WarOverview.Data();
			data2.name = monsterName;
			data2.icon = "Texture/Hero/Portrait_Icon/player_portrait_icon_" + this.othertd.portrait;
			data2.isNpc = (string.IsNullOrEmpty(this.othertd.portrait) && string.IsNullOrEmpty(this.othertd.icon));
			data2.setIcon = this.othertd.icon;
			data2.lordTitleId = this.othertd.lord_title;
			data2.k = this.othertd.k;
			data2.x = this.othertd.x;
			data2.y = this.othertd.y;
			data2.powerlost = powerLost2;
			data2.dsht = this.othertd.dragon;
			data2.trooplost = notGood2;
			data2.mylegend = this.othertd.legends;
			data2.isMerlinTower = true;
			if (maildata.IsInAllianceWar() && 0 < this.othertd.world_id)
			{
				data2.name = string.Format("{0}.k{1}", data2.name, this.othertd.world_id);
			}
			data2.icon = alliance1v1MonsterInfo.ImagePath;
			this.otherwaroverview.SeedData(data2);
			// The same Data instance is filled for the viewer, seeded, then overwritten with the
			// opposing totals and seeded again.
			TroopOverview.Data data3 = new TroopOverview.Data();
			data3.kill = totalKill;
			data3.dragonAoeKill = this.mytd.dragon_skill_aoe_killed;
			data3.dead = dead2;
			data3.wounded = wounded;
			data3.survived = survived;
			this.mytroopoverview.SeedData(data3);
			data3.kill = totalKill2;
			data3.dragonAoeKill = this.othertd.dragon_skill_aoe_killed;
			data3.dead = dead;
			data3.wounded = wounded2;
			data3.survived = survived2;
			this.othertroopoverview.SeedData(data3);
			// Rows are stacked downward starting half a template height above the template's y.
			// Each row is measured after SeedData, padded by 15 and centred in its slot. Example:
			// template at y 0 with height 40 starts at 20; a row measuring 40 takes 55, so it is
			// centred at -7.5 and the next slot starts at -35.
			float totalHeight = 0f;
			float templateHeight = NGUIMath.CalculateRelativeWidgetBounds(this.myboostinfo.transform).size.y;
			float rowHeight = templateHeight;
			float myRowY = this.myboostinfo.transform.localPosition.y + rowHeight / 2f;
			foreach (BoostInfo.Data current2 in myBoostDetail)
			{
				GameObject myRow = PrefabManagerEx.Instance.Spawn(this.myboostinfo.gameObject, this.myboostinfo.transform.parent);
				this.pool.Add(myRow);
				BoostInfo myBoost = myRow.GetComponent<BoostInfo>();
				myBoost.SeedData(current2);
				rowHeight = NGUIMath.CalculateRelativeWidgetBounds(myRow.transform).size.y + 15f;
				totalHeight += rowHeight;
				myRowY -= rowHeight / 2f;
				Vector3 localPosition = this.myboostinfo.transform.localPosition;
				localPosition.y = myRowY;
				myRow.transform.localPosition = localPosition;
				myRowY -= rowHeight / 2f;
			}
			// The background is sized to all rows plus half a template height, e.g. one 55-unit
			// row with a 40-unit template gives 75; with no rows it is hidden.
			if (0 != myBoostDetail.Count)
			{
				this.myboostbg.gameObject.SetActive(true);
				this.myboostbg.height = (int)totalHeight + (int)templateHeight / 2;
			}
			else
			{
				this.myboostbg.gameObject.SetActive(false);
			}
			totalHeight = 0f;
			// The opposing column starts from its own template's position but uses the viewer
			// template's height.
			float otherRowY = this.otherboostinfo.transform.localPosition.y + templateHeight / 2f;
			foreach (BoostInfo.Data current3 in otherBoostDetail)
			{
				GameObject otherRow = PrefabManagerEx.Instance.Spawn(this.otherboostinfo.gameObject, this.otherboostinfo.transform.parent);
				this.pool.Add(otherRow);
				BoostInfo otherBoost = otherRow.GetComponent<BoostInfo>();
				otherBoost.SeedData(current3);
				rowHeight = NGUIMath.CalculateRelativeWidgetBounds(otherRow.transform).size.y + 15f;
				totalHeight += rowHeight;
				otherRowY -= rowHeight / 2f;
				Vector3 localPosition2 = this.otherboostinfo.transform.localPosition;
				localPosition2.y = otherRowY;
				otherRow.transform.localPosition = localPosition2;
				otherRowY -= rowHeight / 2f;
			}
			if (0 != otherBoostDetail.Count)
			{
				this.otherboostbg.gameObject.SetActive(true);
				this.otherboostbg.height = (int)totalHeight + (int)templateHeight / 2;
			}
			else
			{
				this.otherboostbg.gameObject.SetActive(false);
			}
			// If either side has more than four parliament heroes, both player backgrounds are
			// enlarged so the two columns stay the same size.
			if (this.mywaroverview.GetParliamentHeroCount() > 4 || this.otherwaroverview.GetParliamentHeroCount() > 4)
			{
				this.mywaroverview.UpdatePlayerBGHeight(true);
				this.otherwaroverview.UpdatePlayerBGHeight(true);
			}
			// The button group is placed under the boost group first, then the templates are
			// hidden and the table and scroll view refreshed.
			this.ArrangeLayout();
			this.HideTemplate(true);
			this.table.Reposition();
			this.sv.ResetPosition();
		}
	}

	/// <summary>
	/// For each troop, replaces its legend list with the entries of _legends whose "uid" value, as
	/// a string, equals the troop's uid. A null troop list does nothing, and a null _legends leaves
	/// each troop's list as it was. Every legend entry needs a "uid" key, because a missing key
	/// gives null and ToString would throw.
	/// </summary>
	public void SetLegends(List<TroopDetail> troops, List<Hashtable> _legends)
	{
		if (troops == null)
		{
		}
		else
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
					foreach (Hashtable current in _legends)
					{
						if (current["uid"].ToString() == troops[i].uid.ToString())
						{
							troops[i].legends.Add(current);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Maps the viewer and opposing summaries back to attacker and defender before opening the
	/// detail popup. It relies on Init having filled the summaries; after a disastrous report Init
	/// has not filled them.
	/// </summary>
	public void OnLoadTroopDetail()
	{
		WarReportDetail.Parameter parameter = new WarReportDetail.Parameter();
		if (this.wrc.IsAttacker())
		{
			parameter.pattackertroopdetail = this.allmytroopdetail;
			parameter.pdefendertroopdetail = this.allothertroopdetail;
			parameter.pattackerdragon = this.allmydragondetail;
			parameter.pdefenderdragon = this.allotherdragondetail;
			parameter.pattackerlegend = this.allmylegenddetail;
			parameter.pdefenderlegend = this.allotherlegenddetail;
		}
		else
		{
			parameter.pattackertroopdetail = this.allothertroopdetail;
			parameter.pdefendertroopdetail = this.allmytroopdetail;
			parameter.pattackerdragon = this.allotherdragondetail;
			parameter.pdefenderdragon = this.allmydragondetail;
			parameter.pattackerlegend = this.allotherlegenddetail;
			parameter.pdefenderlegend = this.allmylegenddetail;
		}
		parameter.showLegend = this._showLegend;
		UIManager.inst.OpenPopup("Report/WarReportDetail", parameter);
	}

	/// <summary>
	/// Keeps the button group's x and z and moves its y down by the boost group's bounds height,
	/// below the boost group's y, then lets the scroll view update to the new content.
	/// </summary>
	private void ArrangeLayout()
	{
		float y = this.boostdetailGroup.transform.localPosition.y;
		UnityEngine.Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(this.boostdetailGroup.transform);
		float y2 = bounds.size.y;
		Vector3 localPosition = this.btnGroup.transform.localPosition;
		localPosition.y = y - y2;
		this.btnGroup.transform.localPosition = localPosition;
		this.sv.UpdatePosition();
	}

	/// <summary>
	/// Undoes Init: scrolls back, keeps any Rigidbody on the scroll view kinematic and without
	/// gravity, and shows the templates again so the next Init can spawn from them. It then
	/// detaches each spawned row from its parent before handing it to PrefabManagerEx and empties
	/// the pool.
	/// </summary>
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
		this.myboostinfo.gameObject.SetActive(!hide);
		this.otherboostinfo.gameObject.SetActive(!hide);
	}

	/// <summary>
	/// Converts the viewer's stored k, x and y to ints and moves the map there; mytd is only set by
	/// Init's non-disastrous branch.
	/// </summary>
	public void GotoMycity()
	{
		int k = 0;
		int x = 0;
		int y = 0;
		DatabaseTools.UpdateData(this.mytd.k, ref k);
		DatabaseTools.UpdateData(this.mytd.x, ref x);
		DatabaseTools.UpdateData(this.mytd.y, ref y);
		this.GoToTargetPlace(k, x, y);
	}

	public void GotoEnemycity()
	{
		int k = 0;
		int x = 0;
		int y = 0;
		DatabaseTools.UpdateData(this.othertd.k, ref k);
		DatabaseTools.UpdateData(this.othertd.x, ref x);
		DatabaseTools.UpdateData(this.othertd.y, ref y);
		this.GoToTargetPlace(k, x, y);
	}

	/// <summary>
	/// The hashtable is turned into JSON and read back so the report is available as a typed
	/// WarReport; Init must follow because it reads wrc.
	/// </summary>
	public override void OnShow(UIControler.UIParameter orgParam)
	{
		base.OnShow(orgParam);
		string s = Utils.Object2Json(this.dtm.hashtable);
		D.Log("war report content " + s, new object[0]);
		WarReport warReport = JsonReader.Deserialize<WarReport>(s);
		this.wrc = warReport.data;
		this.Init();
	}

	public override void OnHide(UIControler.UIParameter orgParam)
	{
		base.OnHide(orgParam);
		this.Reset();
	}
}
