/*
 * Holds one player's hero card as decoded from a server row, and derives display values from the
 * parliament hero config: position and artifact state, the max level check, the star score and the
 * fragment name. The derived properties read ConfigManager on each access and fall back to 0, null
 * or an empty string when the config entry is missing.
 */
using System.Collections;

namespace DB
{
	/// <summary>
	/// 玩家的一张英雄卡（data里的"legend_card"），按uid+legend_id（parliament_hero的internalId）存：等级、星级、
	/// 本级经验、所任议会位置（0 = 未任命）和所装神器的物品internalId（0 = 未装）。
	/// </summary>
	public class LegendCardData
	{
		public long uid;
		public long LegendId;
		/// <summary>
		/// Level starts at 1, so a card whose row has no level still reads as level 1.
		/// </summary>
		public int Level = 1;
		public long Star;
		public long CurrentLevelXP;
		public int Position;
		public long ArtifactItemInternalId;

		public bool Decode(Hashtable data)
		{
			bool ret = false;
			ret |= DatabaseTools.UpdateData(data, "uid", ref uid);
			ret |= DatabaseTools.UpdateData(data, "legend_id", ref LegendId);
			ret |= DatabaseTools.UpdateData(data, "level", ref Level);
			ret |= DatabaseTools.UpdateData(data, "star", ref Star);
			ret |= DatabaseTools.UpdateData(data, "xp", ref CurrentLevelXP);
			ret |= DatabaseTools.UpdateData(data, "position", ref Position);
			ret |= DatabaseTools.UpdateData(data, "artifact_item_id", ref ArtifactItemInternalId);
			return ret;
		}

		public ParliamentHeroInfo HeroInfo
		{
			get { return ConfigManager.inst.DB_ParliamentHero.Get(LegendId); }
		}

		public bool PositionAssigned
		{
			get { return Position > 0; }
		}

		/// <summary>The parliament position the hero serves in by its config.</summary>
		public int OriginPosition
		{
			get
			{
				ParliamentHeroInfo info = HeroInfo;
				return info != null ? (int)info.parliamentPosition : 0;
			}
		}

		public ParliamentHeroArtifactInfo ArtifactInfo
		{
			get { return ArtifactItemInternalId != 0 ? ConfigManager.inst.DB_ParliamentHeroArtifact.GetDataByItemInternalId(ArtifactItemInternalId) : null; }
		}

		/// <summary>The artifact type the hero wields: its position's.</summary>
		public UI.HeroArtifactType HeroArtifactType
		{
			// Position is cast directly, so the artifact type's values must line up with position
			// numbers; 0 (unassigned) gives the type's zero value.
			get { return (UI.HeroArtifactType)Position; }
		}

		public bool HaveEquipedArtifact
		{
			get { return ArtifactInfo != null; }
		}

		public bool IsMaxLevel
		{
			get { return Level >= HeroCardUtils.GetHeroMaxLevel(LegendId); }
		}

		/// <summary>The score of the hero at its stars (the config's show score of that star, 0 without stars).</summary>
		public long ShowScore
		{
			get
			{
				ParliamentHeroInfo info = HeroInfo;
				if (info == null || Star <= 0)
					return 0;
				long[] scores = info.AllShowScoreValue;
				// Star is capped at the number of scores: with five scores, Star 2 reads index 1
				// and Star 7 reads the last entry, index 4.
				return scores[System.Math.Min(Star, scores.Length) - 1];
			}
		}

		public string HeroFragmentName
		{
			get
			{
				ParliamentHeroInfo info = HeroInfo;
				ItemStaticInfo item = info != null ? ConfigManager.inst.DB_Items.GetItem(info.fragmentItemId) : null;
				return item != null ? item.LocName : string.Empty;
			}
		}
	}
}
