/*
 * Holds one player's profile decoded from a server row, plus display strings derived from it.
 * Decode reads each flat field and then the nested "currency" table into the Currency object. The
 * name properties look up the player's alliance through DBManager on every read, so they reflect
 * the alliance table at the moment of the call.
 */
using System.Collections;

namespace DB
{
	/// <summary>
	/// 玩家信息（data里的"user"），按uid存。
	/// </summary>
	public class UserData
	{
		/// <summary>
		/// Nested currency amounts, filled from the row's "currency" sub-table; its Decode reports
		/// true if any of the three reads does.
		/// </summary>
		public class Currency
		{
			public long gold;
			public long diamond;
			public long steel;

			public bool Decode(Hashtable data)
			{
				bool ret = false;
				ret |= DatabaseTools.UpdateData(data, "gold", ref gold);
				ret |= DatabaseTools.UpdateData(data, "diamond", ref diamond);
				ret |= DatabaseTools.UpdateData(data, "steel", ref steel);
				return ret;
			}
		}

		public long uid;
		public string userName = string.Empty;
		public long allianceId;
		public long cityId;
		public long power;
		public long world_id;
		public long channelId;
		public string language = string.Empty;
		public Currency currency = new Currency();
		public long portrait;
		public string Icon = string.Empty;
		public long LordTitle;
		public long AcAllianceId;
		public long AcGroupId;
		public long current_world_id;
		public long ChangeWorldTime;
		public long EmblemEssence;
		public long monster_level;
		public long vipPoints;
		public bool IsShutUp;

		/// <summary>
		/// Appends the portrait's string form to a fixed texture path, so portrait 3 gives
		/// ".../player_portrait_icon_3".
		/// </summary>
		public static string GetPortraitIconPath(object portrait)
		{
			return "Texture/Hero/Portrait_Icon/player_portrait_icon_" + portrait;
		}

		public string PortraitIconPath
		{
			get { return GetPortraitIconPath(portrait); }
		}

		/// <summary>
		/// 当前所在王国不是本王国。
		/// </summary>
		public bool IsForeigner
		{
			// A current_world_id of 0 counts as being at home: with world_id 5, current 7 gives
			// true, and current 0 or 5 gives false.
			get { return current_world_id != 0 && current_world_id != world_id; }
		}

		/// <summary>
		/// "(联盟简称)名字"；不在联盟时只有名字。
		/// </summary>
		public string userName_Alliance_Name
		{
			get
			{
				// Skips the lookup for allianceId 0, and falls back to the bare name if the
				// alliance is not found; acronym "ABC" gives "(ABC)Name".
				AllianceData alliance = allianceId != 0 ? DBManager.inst.DB_Alliance.Get(allianceId) : null;
				return alliance != null ? "(" + alliance.allianceAcronym + ")" + userName : userName;
			}
		}

		/// <summary>
		/// "#王国 (联盟简称)名字"。
		/// </summary>
		public string userName_Kingdom_Alliance_Name
		{
			// With world_id 12 this reads "#12 (ABC)Name".
			get { return "#" + world_id + " " + userName_Alliance_Name; }
		}
		/// <summary>
		/// When the account was created (seconds).
		/// </summary>
		public long CTime;
		/// <summary>
		/// When the player last signed in for the daily reward (seconds).
		/// </summary>
		public long signInTime;

		public bool Decode(Hashtable data)
		{
			// Every read uses |= so all keys are processed, and one true read makes the whole row
			// count as changed.
			bool ret = false;
			ret |= DatabaseTools.UpdateData(data, "uid", ref uid);
			ret |= DatabaseTools.UpdateData(data, "name", ref userName);
			ret |= DatabaseTools.UpdateData(data, "alliance_id", ref allianceId);
			ret |= DatabaseTools.UpdateData(data, "city_id", ref cityId);
			ret |= DatabaseTools.UpdateData(data, "power", ref power);
			ret |= DatabaseTools.UpdateData(data, "world_id", ref world_id);
			ret |= DatabaseTools.UpdateData(data, "channel_id", ref channelId);
			ret |= DatabaseTools.UpdateData(data, "language", ref language);
			ret |= DatabaseTools.UpdateData(data, "portrait", ref portrait);
			ret |= DatabaseTools.UpdateData(data, "icon", ref Icon);
			ret |= DatabaseTools.UpdateData(data, "lord_title", ref LordTitle);
			ret |= DatabaseTools.UpdateData(data, "ac_alliance_id", ref AcAllianceId);
			ret |= DatabaseTools.UpdateData(data, "ac_group_id", ref AcGroupId);
			ret |= DatabaseTools.UpdateData(data, "current_world_id", ref current_world_id);
			ret |= DatabaseTools.UpdateData(data, "change_world_time", ref ChangeWorldTime);
			ret |= DatabaseTools.UpdateData(data, "emblem_essence", ref EmblemEssence);
			ret |= DatabaseTools.UpdateData(data, "monster_level", ref monster_level);
			ret |= DatabaseTools.UpdateData(data, "vip_points", ref vipPoints);
			ret |= DatabaseTools.UpdateData(data, "is_shut_up", ref IsShutUp);
			ret |= DatabaseTools.UpdateData(data, "ctime", ref CTime);
			ret |= DatabaseTools.UpdateData(data, "sign_in_time", ref signInTime);
			// The currency sub-table is decoded only when the key exists, so a row without it
			// leaves the old amounts in place.
			if (data.ContainsKey("currency"))
			{
				ret |= currency.Decode(data["currency"] as Hashtable);
			}
			return ret;
		}
	}
}
