/*
 * Gives UI screens one manager per avalon kind (artifacts, emblems, gems and others), created on
 * first request and cached in a static dictionary, with a static Instance that follows
 * CurrentAvalonType. Each manager branches on its own kind to pick server request names and post
 * keys, config tables and the player's slot-to-item map, so callers use one set of methods for
 * every kind. Request methods post through RequestManager and, only on success, invoke the
 * matching public callback, which screens assign before sending. Query methods combine config
 * entries, ItemBag counts and the slot map into sorted choice lists, availability counts, unlock
 * checks and summed benefits. The Current* fields carry the selection between screens and feed the
 * methods that default to CurrentInternalID or read CurrentSelectPos.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UI;
using DB;

/// <summary>
/// Key of the manager cache; None is the value for which Instance returns null instead of a
/// manager.
/// </summary>
public enum AvalonType
{
	None,
	Artifacts,
	Totem,
	Emblem,
	BuildingStatue,
	Gem,
}

public class AvalonArtifactManager
{
	/// <summary>
	/// Static selector read by Instance on every access; callers set it before using Instance, and
	/// changing it switches every later Instance call to another cached manager.
	/// </summary>
	public static AvalonType CurrentAvalonType;

	#region instance

	/// <summary>
	/// Holds one manager per kind for the life of the program, so the Current* selection fields of
	/// a kind survive switching to another kind and back.
	/// </summary>
	static Dictionary<AvalonType, AvalonArtifactManager> managerDic = new Dictionary<AvalonType, AvalonArtifactManager>();

	private static AvalonArtifactManager instance;
	/// <summary>
	/// TryGetValue leaves ins null when the kind is missing; the new manager is then cached, so
	/// later calls with the same kind return that same object.
	/// </summary>
	public static AvalonArtifactManager GetInstance(AvalonType type)
	{
		AvalonArtifactManager ins = null;
		managerDic.TryGetValue(type, out ins);

		if (ins == null)
		{
			ins = new AvalonArtifactManager(type);
			managerDic.Add(type, ins);
		}

		return ins;
	}

	/// <summary>
	/// Returns null when CurrentAvalonType is None, so every caller must set the kind or check for
	/// null first.
	/// </summary>
	public static AvalonArtifactManager Instance
	{
		get
		{
			if (CurrentAvalonType == AvalonType.None)
			{
				return null;
			}
			else
			{
				return GetInstance(CurrentAvalonType);
			}
		}
	}

	/// <summary>
	/// A manager built directly with this constructor is not placed in the cache, so Instance and
	/// GetInstance never return it or see its Current* fields.
	/// </summary>
	public AvalonArtifactManager(AvalonType type)
	{
		avalonType = type;
	}

	#endregion instance

	private AvalonType avalonType;
	public AvalonType AvalonType
	{
		get
		{
			return avalonType;
		}
	}

	#region request

	public Action<long> OnRequestLearn;
	/// <summary>
	/// Posts the item id under item_id to the learn request for this kind; OnRequestLearn receives
	/// the same id, and nothing is called when the request fails.
	/// </summary>
	public void RequestLearn(long itemID)
	{
		Hashtable postData = new Hashtable();
		postData[NetApi.INetworkKey.item_id] = itemID;

		string request = GetRequestStr(RequestType.Learn);

		RequestManager.inst.SendRequest(request, postData, (ret, obj) =>
		{
			if (ret)
			{
				if (OnRequestLearn != null)
				{
					OnRequestLearn(itemID);
				}
			}
		});
	}
	public Action<long> OnRequestCraft;
	public void RequestCraft(long itemID)
	{
		Hashtable postData = new Hashtable();
		postData[NetApi.INetworkKey.item_id] = itemID;

		string request = GetRequestStr(RequestType.Craft);

		RequestManager.inst.SendRequest(request, postData, (ret, obj) =>
		{
			if (ret)
			{
				if (OnRequestCraft != null)
				{
					OnRequestCraft(itemID);
				}
			}
		});
	}
	/// <summary>
	/// Fired first on a successful upgrade, with the item id and position exactly as they were
	/// sent.
	/// </summary>
	public Action<long, long> OnRequestUpgrade;
	/// <summary>After an upgrade: the item, its slot and the internal id of the level it reached.</summary>
	public Action<long, long, long> OnResponseUpgrade;
	public void RequestUpgrade(long itemID, long pos)
	{
		Hashtable postData = new Hashtable();
		postData[NetApi.INetworkKey.item_id] = itemID;
		// Emblem requests carry the position under slot_id, every other kind under pos.
		string posKey = avalonType == AvalonType.Emblem ? NetApi.INetworkKey.slot_id : NetApi.INetworkKey.pos;
		postData[posKey] = pos;
		string request = GetRequestStr(RequestType.Upgrade);

		// OnResponseUpgrade reads the config entry by item id when the response arrives and passes
		// its NextLevelID, or 0 when no entry is found.
		RequestManager.inst.SendRequest(request, postData, (ret, obj) =>
		{
			if (ret)
			{
				if (OnRequestUpgrade != null)
				{
					OnRequestUpgrade(itemID, pos);
				}
				if (OnResponseUpgrade != null)
				{
					IHandbookInfo info = GetInfoByItemID(itemID);
					OnResponseUpgrade(itemID, pos, info != null ? info.NextLevelID : 0);
				}
			}
		});
	}
	public Action<long, long> OnRequestEmbedOrRemove;
	/// <summary>
	/// Builds the same post body as RequestUpgrade; on success the callback gets back the item id
	/// and position that were sent.
	/// </summary>
	public void RequestEmbedOrRemove(long itemID, long pos)
	{
		Hashtable postData = new Hashtable();
		postData[NetApi.INetworkKey.item_id] = itemID;
		string posKey = avalonType == AvalonType.Emblem ? NetApi.INetworkKey.slot_id : NetApi.INetworkKey.pos;
		postData[posKey] = pos;
		string request = GetRequestStr(RequestType.EquipOrRemove);

		RequestManager.inst.SendRequest(request, postData, (ret, obj) =>
		{
			if (ret)
			{
				if (OnRequestEmbedOrRemove != null)
				{
					OnRequestEmbedOrRemove(itemID, pos);
				}
			}
		}, true);
	}
	public Action OnRequestSmelt;
	/// <summary>
	/// The caller's table is posted unchanged under item_hash; the callback takes no arguments, so
	/// screens must read counts again themselves.
	/// </summary>
	public void RequestSmelt(Hashtable itemCountTable)
	{
		Hashtable postData = new Hashtable();
		postData[NetApi.INetworkKey.item_hash] = itemCountTable;

		string request = GetRequestStr(RequestType.Decompose);

		RequestManager.inst.SendRequest(request, postData, (ret, obj) =>
		{
			if (ret)
			{
				if (OnRequestSmelt != null)
				{
					OnRequestSmelt();
				}

			}
		}, true);
	}
	/// <summary>
	/// Names are built as category, a colon, then an action: artifacts use the city category and
	/// emblems the dragon category. Other kinds and unlisted request types fall through to
	/// string.Empty.
	/// </summary>
	string GetRequestStr(RequestType requestType)
	{
		if (avalonType == AvalonType.Artifacts)
		{
			switch (requestType)
			{
				case RequestType.Learn:
					return NetApi.RequestType.city + ":" + "avalonArtifactLearned";
				case RequestType.Craft:
					return NetApi.RequestType.city + ":" + "avalonArtifactMade";
				case RequestType.Upgrade:
					return NetApi.RequestType.city + ":" + "avalonArtifactEnhanced";
				case RequestType.EquipOrRemove:
					return NetApi.RequestType.city + ":" + "avalonArtifactEquipped";
				case RequestType.Decompose:
					return NetApi.RequestType.city + ":" + "avalonArtifactDecomposed";

			}
		}
		else if (avalonType == AvalonType.Emblem)
		{
			switch (requestType)
			{
				case RequestType.Learn:
					return NetApi.RequestType.dragon + ":" + "emblemLearned";
				case RequestType.Craft:
					return NetApi.RequestType.dragon + ":" + "emblemMade";
				case RequestType.Upgrade:
					return NetApi.RequestType.dragon + ":" + "emblemStrengthen";
				case RequestType.EquipOrRemove:
					return NetApi.RequestType.dragon + ":" + "emblemEmbed";
				case RequestType.Decompose:
					return NetApi.RequestType.dragon + ":" + "emblemMelting";
			}
		}
		return string.Empty;
	}

	/// <summary>
	/// Prefixes of the stat keys that CheckLearned completes by appending the item id.
	/// </summary>
	public const string LEARN_ARTIFACTS_ID = @"avalon_artifact_learned@id=";
	public const string LEARN_EMBLEM_ID = @"dragon_emblem_learned@id=";
	public string GetLearnString()
	{
		if (avalonType == AvalonType.Artifacts)
		{
			return LEARN_ARTIFACTS_ID;
		}
		else if (avalonType == AvalonType.Emblem)
		{
			return LEARN_EMBLEM_ID;
		}
		return string.Empty;
	}

	#endregion request

	#region config

	/// <summary>
	/// Picks the config table by kind; Totem and None return null, so callers reached for those
	/// kinds get no entry.
	/// </summary>
	public IHandbookInfo GetInfo(long internalID)
	{
		if(avalonType == AvalonType.Artifacts)
		{
			return ConfigManager.inst.DB_AvalonArtifact.GetInfo(internalID);
		}
		else if(avalonType == AvalonType.Emblem)
		{
			return ConfigManager.inst.DB_DragonEmblem.GetInfo(internalID);
		}
		else if(avalonType == AvalonType.Gem)
		{
			return ConfigManager.inst.DB_EquipmentGem.GetInfo(internalID);
		}
		else if(avalonType == AvalonType.BuildingStatue)
		{
			return ConfigManager.inst.DB_BuildingStatue.GetInfo(internalID);
		}
		else
		{
			return null;
		}
	}

	/// <summary>
	/// Same dispatch by item id, but only artifacts, emblems and gems have a table here;
	/// BuildingStatue, Totem and None return null.
	/// </summary>
	public IHandbookInfo GetInfoByItemID(long itemID)
	{
		if (avalonType == AvalonType.Artifacts)
		{
			return ConfigManager.inst.DB_AvalonArtifact.GetInfoByItemID(itemID);
		}
		else if (avalonType == AvalonType.Emblem)
		{
			return ConfigManager.inst.DB_DragonEmblem.GetInfoByItemID(itemID);
		}
		else if (avalonType == AvalonType.Gem)
		{
			return ConfigManager.inst.DB_EquipmentGem.GetInfoByItemID(itemID);
		}
		else
		{
			return null;
		}
	}

	/// <summary>
	/// Returns null for every kind other than Artifacts, Emblem and Gem.
	/// </summary>
	public List<IHandbookInfo> GetAllInfo()
	{
		List<IHandbookInfo> list = null;
		if (avalonType == AvalonType.Artifacts)
		{
			list = ConfigManager.inst.DB_AvalonArtifact.GetAllInfo();
		}
		else if (avalonType == AvalonType.Emblem)
		{
			list = ConfigManager.inst.DB_DragonEmblem.GetAllInfo();
		}
		else if (avalonType == AvalonType.Gem)
		{
			list = ConfigManager.inst.DB_EquipmentGem.GetAllInfo();
		}

		return list;
	}

	/// <summary>
	/// 获取slot type
	/// </summary>
	public long GetSlotTypeByIndex(long index)
	{
		// Artifacts read the slotType of the slot-table row at that index; emblems ask the emblem
		// slot table for the slot id's emblem type; other kinds get -1.
		if(avalonType == AvalonType.Artifacts)
		{
			AvalonArtifactSlotInfo info = ConfigManager.inst.DB_AvalonArtifactSlot.GetInfoByIndex(index);
			return info.slotType;
		}
		else if(avalonType == AvalonType.Emblem)
		{
			return ConfigManager.inst.DB_DragonEmblemSlot.GetEmblemTypeBySlotID(index);
		}
		else
		{
			return -1;
		}
	}

	#endregion config

	#region player data

	/// <summary>
	/// Maps a slot key to the id of the item worn there. The emblem map is null while the player
	/// has no dragon data, and every kind other than artifacts and emblems gets null.
	/// </summary>
	public Dictionary<long, long> GetEquipDic()
	{
		Dictionary<long, long> dic = null;
		if(avalonType == AvalonType.Artifacts)
		{
			dic = PlayerData.inst.playerCityData.ArtifactsDic;
		}
		else if(avalonType == AvalonType.Emblem)
		{
			if(PlayerData.inst.dragonData != null)
			{
				dic = PlayerData.inst.dragonData.EmblemDic;
			}
		}
		return dic;
	}


	/// <summary>
	/// Artifacts carry their own handbook id. For emblems it is the first emblem entry with a
	/// nonzero handbook id and the same type and quality as the given one, or 0 when none matches.
	/// </summary>
	long GetHandbookID(IHandbookInfo avalonInfo)
	{
		if (avalonType == AvalonType.Artifacts)
		{
			return avalonInfo.HandbookID;
		}
		else if (avalonType == AvalonType.Emblem)
		{
			List<IHandbookInfo> allInfo = ConfigManager.inst.DB_DragonEmblem.GetAllInfo();
			for (int i = 0; i < allInfo.Count; i++)
			{
				IHandbookInfo current = allInfo[i];
				if (current.HandbookID != 0
					&& current.Type == avalonInfo.Type
					&& current.ItemInfo.Quality == avalonInfo.ItemInfo.Quality)
				{
					return current.HandbookID;
				}
			}
		}

		return 0;
	}

	#endregion player data

	#region logic

	/// <summary>
	/// Builds the choice list for one slot: the item worn in pos first (Pos set to pos, Count 1) if
	/// its type matches, then every entry of that type still in the bag with Pos 0.
	/// </summary>
	public List<AvalonArtifactComponentData> GetSimpleDataListByType(long pos, long type)
	{
		List<AvalonArtifactComponentData> list = new List<AvalonArtifactComponentData>();
		List<IHandbookInfo> allInfo = GetAllInfo();
		Dictionary<long, long> equipDic = GetEquipDic();
		// Emblem slot keys sit one below the positions callers pass, so emblem position 1 reads
		// map key 0.
		var targetPos = avalonType == AvalonType.Emblem ? pos - 1 : pos;
		if (equipDic != null && equipDic.ContainsKey(targetPos))
		{
			long itemID = equipDic[targetPos];
			IHandbookInfo info = GetInfoByItemID(itemID);
			if (info != null && info.Type == type)
			{
				AvalonArtifactComponentData data = new AvalonArtifactComponentData(avalonType, info.InternalID, pos, 1);
				list.Add(data);
			}
		}
		for (int i = 0; i < allInfo.Count; i++)
		{
			IHandbookInfo info = allInfo[i];
			if (info.Type == type)
			{


				long overallCount = ItemBag.Instance.GetItemCount(info.ItemID);
				long equippedCount = GetEquippedCount(info.ItemID);
				// Worn items stay in the bag count, so they are taken out: 3 held with 1 worn
				// leaves 2 offered.
				long availableCount = overallCount - equippedCount;

					if (availableCount > 0)
					{
						AvalonArtifactComponentData data = new AvalonArtifactComponentData(avalonType, info.InternalID, 0, availableCount);
						list.Add(data);
					}
			}
		}

		// An equipped card (Pos above zero) sorts before unequipped ones through b.Pos - a.Pos.
		// Every card added above has Count of at least one, so the count test never decides and
		// unequipped cards fall to ascending ItemInfo.Priority.
		list.Sort((a, b) =>
		{
			bool isAEquipped = a.Pos > 0;
			bool isBEquipped = b.Pos > 0;
			bool isAVailable = a.Count > 0;
			bool isBVailable = b.Count > 0;

			if (isAEquipped != isBEquipped)
			{
				return (int)(b.Pos - a.Pos);
			}
			else if (isAVailable != isBVailable)
			{
				return (int)(b.Count - a.Count);
			}
			else
			{
				return a.ItemInfo.Priority - b.ItemInfo.Priority;
			}
		});

		return list;
	}

	/// <summary>
	/// Keeps the entries of the slot type that CanLearn allows, then sorts learned ones first and,
	/// within each group, higher quality first.
	/// </summary>
	public List<IHandbookInfo> GetInfoListBySlotType(long slotType)
	{
		List<IHandbookInfo> list = new List<IHandbookInfo>();
		List<IHandbookInfo> allInfo = GetAllInfo();
		for (int i = 0; i < allInfo.Count; i++)
		{
			IHandbookInfo info = allInfo[i];
			if (info.Type == slotType && info.CanLearn)
			{
				list.Add(info);
			}
		}

		// sort list get learned on top
		list.Sort((a, b) =>
		{
			int isAtop = CheckLearned(a.ItemID) ? 1 : 0;
			int isBtop = CheckLearned(b.ItemID) ? 1 : 0;
			if (isAtop != isBtop)
			{
				return isBtop - isAtop;
			}
			else
			{
				return b.ItemInfo.Quality - a.ItemInfo.Quality;
			}
		});

		return list;
	}

	#endregion logic

	#region unlock

	/// <summary>
	/// Reads the stronghold level from game config and falls back to UNLOCK_STRONGHOLD_LEVEL when
	/// the key is absent.
	/// </summary>
	public int GetUnlockLevel()
	{
		var info = ConfigManager.inst.DB_GameConfig.GetData("avalon_artifacts_stronghold_level_min");
		if (info != null)
		{
			return info.ValueInt;
		}
		else
		{
			return UNLOCK_STRONGHOLD_LEVEL;
		}
	}

	public bool CheckUnlock()
	{
		// Compares the highest stronghold level the city has built with the unlock level, so
		// unlocking is reached once any stronghold reaches it.
		int level = PlayerData.inst.CityData.GetHighestBuildingLevelFor(GameConst.STRONG_HOLD_ID_STRING);
		return level >= GetUnlockLevel();
	}

	/// <summary>
	/// 获取slot中装备的avalonID
	/// </summary>
	public long GetEquipped(long pos)
	{
		// Emblem positions are one-based while the emblem map is keyed from zero; pos is shifted
		// before the lookup. 0 means the slot holds nothing.
		if (avalonType == AvalonType.Emblem)
		{
			pos--;
		}
		Dictionary<long, long> dic = GetEquipDic();
		if (dic != null && dic.ContainsKey(pos))
		{
			return dic[pos];
		}
		else
		{
			return 0;
		}
	}

	/// <summary>
	/// 获取装备在玩家身上的数量
	/// </summary>
	public long GetEquippedCount(long itemID)
	{
		// Counts slots whose value is itemID, so the same item worn in two slots counts 2; a
		// missing map gives 0.
		long equippedCount = 0;
		var dic = GetEquipDic();
		if (dic != null)
		{
			foreach (var pair in dic)
			{
				if (pair.Value == itemID)
				{
					equippedCount++;
				}
			}
		}
		return equippedCount;
	}

	/// <summary>
	/// A slot whose value is 0 or below counts as empty.
	/// </summary>
	public bool IsAnyEquipped()
	{
		var dic = GetEquipDic();
		if(dic != null)
		{
			foreach(var pair in dic)
			{
				if(pair.Value > 0)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// 装备位是否已经安了
	/// </summary>
	public bool IsEquipped(long pos)
	{
		// Shifts emblem positions down by one, as GetEquipped does; a key present with value 0 is
		// still not equipped.
		if(avalonType == AvalonType.Emblem)
		{
			pos--;
		}
		var dic = GetEquipDic();
		return dic != null && dic.ContainsKey(pos) && dic[pos] > 0;
	}

	/// <summary>
	/// 获取装备的loc
	/// </summary>
	public long GetEquippedPos(long itemID)
	{
		// Returns the map key as stored, with no shift back for emblems, so an emblem worn at
		// position 1 returns 0; -1 when the item is not worn.
		var dic = GetEquipDic();
		if (dic != null)
		{
			foreach (var pair in dic)
			{
				if (pair.Value == itemID)
				{
					return pair.Key;
				}
			}
		}
		return -1;
	}

	/// <summary>
	/// 获取插槽是否解锁
	/// </summary>
	public bool IsSlotUnlocked(long index)
	{
		// Reads the artifact slot table whatever this manager's kind is; an index with no row is
		// locked.
		AvalonArtifactSlotInfo info = ConfigManager.inst.DB_AvalonArtifactSlot.GetInfoByIndex(index);
		if (info == null)
		{
			return false;
		}
		long level = PlayerData.inst.CityData.GetHighestBuildingLevelFor(GameConst.STRONG_HOLD_ID_STRING);
		return level >= info.needStrongholdLevel;
	}

	/// <summary>
	/// 属性是否可用
	/// </summary>
	public bool IsBenefitUnlocked(long internalID, int index)
	{
		// Artifacts always pass. Emblems take the skill on the dragon's skill bar (for
		// DragonUsablity) at CurrentSelectPos minus one and compare its level with the benefit's
		// required level; a super skill passes every benefit. Example: select position 2 gives bar
		// index 1; a skill of level 5 against a second-benefit requirement of 6 fails. Other kinds
		// fail.
		IHandbookInfo info = GetInfo(internalID);
		if (avalonType == AvalonType.Artifacts)
		{
			return true;
		}
		else if (avalonType == AvalonType.Emblem)
		{
			int selectedPos = (int)(CurrentSelectPos - 1);
			List<long> equippedSkills = PlayerData.inst.dragonData.Skills.GetSkillBar(DragonUsablity);

			// A missing skill bar or a selection outside it leaves no skill to measure, so the
			// benefit counts as locked.
			if (equippedSkills == null || selectedPos < 0 || selectedPos >= equippedSkills.Count)
			{

				return false;
			}
			var skillInfo = ConfigManager.inst.DB_ConfigDragonSkillMain.GetSkillMainInfo(equippedSkills[selectedPos]);
			long selectedSkillLevel = skillInfo != null ? skillInfo.level : 0;
			if (skillInfo != null && skillInfo.IsSuperSkill)
			{
				return true;
			}
			// Index 0 and 1 pick the first two requirements; any other index uses the third.
			if (index == 0)
			{
				return selectedSkillLevel >= info.BenefitReqLevel_1;
			}
			else if (index == 1)
			{
				return selectedSkillLevel >= info.BenefitReqLevel_2;
			}
			else
			{
				return selectedSkillLevel >= info.BenefitReqLevel_3;
			}
		}

		return false;
	}

	/// <summary>The level the entry's benefit of that index (0 to 2) needs.</summary>
	public long GetBenefitUnlockLevel(long internalID, int index)
	{
		IHandbookInfo info = GetInfo(internalID);
		if (info == null)
		{
			return 0;
		}
		// Gives 0 when the entry is not found; any index other than 0 or 1 reads the third
		// requirement.
		return index == 0 ? info.BenefitReqLevel_1 : index == 1 ? info.BenefitReqLevel_2 : info.BenefitReqLevel_3;
	}

	/// <summary>
	/// Artifacts get an empty tip. Emblems read the emblem table directly, so avalonID must be an
	/// emblem internal id, and the required level is passed to the localized text after a "0"
	/// argument.
	/// </summary>
	public string GetBenefitUnlockLevelTip(long avalonID, int index)
	{
		if (avalonType == AvalonType.Artifacts)
		{
			return "";
		}
		else if (avalonType == AvalonType.Emblem)
		{
			DragonEmblemInfo info = ConfigManager.inst.DB_DragonEmblem.GetInfo(avalonID);
			long reqLevel = 0;
			if (index == 0)
			{
				reqLevel = info.benefitReqLevel_1;
			}
			else if (index == 1)
			{
				reqLevel = info.benefitReqLevel_2;
			}
			else
			{
				reqLevel = info.benefitReqLevel_3;
			}
			return Utils.XLAT("dragon_emblem_level_needed_subtitle", "0", reqLevel.ToString());
		}
		return string.Empty;
	}

	#endregion unlock

	#region total benefit

	/// <summary>
	/// 将所有徽章属性表加和
	/// </summary>
	public List<Benefits.BenefitValuePair> GetAllBenefits()
	{
		// Sums the benefits of every worn item by property name: the first sighting of a name adds
		// a new pair from its internal id and value, later ones add to that pair's value. Example:
		// two emblems each giving 5 to one property yield one pair of 10.
		Dictionary<long, long> equippedDic = GetEquipDic();
		Dictionary<string, Benefits.BenefitValuePair> totalBenefitDic = new Dictionary<string, Benefits.BenefitValuePair>();

		if (equippedDic != null)
		{
			foreach (var pair in equippedDic)
			{
				long itemID = pair.Value;
				IHandbookInfo info = GetInfoByItemID(itemID);
				if (info != null)
				{
					var benefits = info.GetBenefits();
					for (int i = 0; i < benefits.Count; i++)
					{
						var benefit = benefits[i];

						if (!totalBenefitDic.ContainsKey(benefit.propertyDefinition.Name))
						{
							var newPair = new Benefits.BenefitValuePair(benefit.internalID, benefit.value);

							totalBenefitDic.Add(newPair.propertyDefinition.Name, newPair);
						}
						else
						{
							var pair2 = totalBenefitDic[benefit.propertyDefinition.Name];
							pair2.value += benefit.value;
						}
					}
				}
			}
		}

		List<Benefits.BenefitValuePair> list = new List<Benefits.BenefitValuePair>();
		foreach (var key in totalBenefitDic)
		{
			list.Add(key.Value);
		}

		// Orders the totals by ascending benefit internal id, so the list keeps a fixed order
		// however the slots are filled.
		list.Sort((pairA, pairB) =>
		{
			return (int)(pairA.internalID - pairB.internalID);
		});

		return list;
	}

	#endregion total benefit

	#region activated and learned

	public bool CheckLearned(long itemID)
	{
		// An item counts as learned when the stat stored under the kind's prefix plus the item id
		// has a count of one or more; a missing stat means not learned.
		var str = GetLearnString();
		var key = str + itemID.ToString();
		DB.StatsData learned = DBManager.inst.DB_Stats.Get(key);
		if (learned != null)
		{
			return learned.count >= 1;
		}
		return false;
	}

	/// <summary>
	/// 获取只统计在背包里，未被穿在身上的数量
	/// </summary>
	public long GetAvailableCountByItemID(long itemID)
	{
		// Bag count minus the number of slots wearing the item, as in GetSimpleDataListByType.
		long overallCount = ItemBag.Instance.GetItemCount(itemID);
		long equippedCount = GetEquippedCount(itemID);
		long availableCount = overallCount - equippedCount;

		return availableCount;
	}

	/// <summary>
	/// 在背包里未被装备的可用数量，根据slot类型
	/// </summary>
	public long GetAvailableCountBySlot(long slotType)
	{
		// Adds bag-minus-worn counts over every entry of the slot type; entries not held at all
		// add zero unless they are worn.
		long availableCount = 0;
		List<IHandbookInfo> allInfo = GetAllInfo();
		for (int i = 0; i < allInfo.Count; i++)
		{
			IHandbookInfo info = allInfo[i];
			if (info.Type == slotType)
			{
				long equippedCount = GetEquippedCount(info.ItemID);
				long overallCount = ItemBag.Instance.GetItemCount(info.ItemID);
				availableCount += overallCount - equippedCount;
			}
		}
		return availableCount;
	}

	/// <summary>
	/// 背包里比itemID在QUality上更高级别的anvalon是否有
	/// </summary>
	/// <summary>
	/// A slot calls for attention when it is empty and an artifact of its type is at hand, or when
	/// a better one than the worn one is.
	/// </summary>
	public bool HasArtifactsNotify(long slotID, long itemID)
	{
		// An item id of 0 or less means the slot is empty: any unworn item of the slot's type
		// triggers the notice. Otherwise a better unworn item of the same type must exist.
		if (itemID <= 0)
		{
			return GetAvailableCountBySlot(GetSlotTypeByIndex(slotID)) > 0;
		}
		return HasHigherQualityAvalon(itemID);
	}

	public bool HasHigherQualityAvalon(long itemID)
	{
		// Looks for an entry of the same type with strictly higher quality that still has an
		// unworn copy in the bag; equal quality never counts.
		List<IHandbookInfo> allInfo = GetAllInfo();
		IHandbookInfo thisItemInfo = GetInfoByItemID(itemID);
		for (int i = 0; i < allInfo.Count; i++)
		{
			IHandbookInfo info = allInfo[i];
			if (info.Type == thisItemInfo.Type && info.ItemInfo.Quality > thisItemInfo.ItemInfo.Quality)
			{
				long availableCount = GetAvailableCountByItemID(info.ItemID);
				if (availableCount > 0)
				{
					return true;
				}
			}
		}
		return false;
	}

	#endregion activated and learned

	#region artifact dialog

	/// <summary>
	/// 为了性能优化，强烈建议传入internalID
	/// </summary>
	public bool CanActivate(long internalID = 0)
	{
		// 0 stands for the current selection. Activation needs at least LearningItemValue of the
		// entry's learning item in the bag.
		if (internalID == 0)
		{
			internalID = CurrentInternalID;
		}
		IHandbookInfo info = GetInfo(internalID);
		long itemCount = ItemBag.Instance.GetItemCount(info.LearningItemID);
		return itemCount >= info.LearningItemValue;
	}

	/// <summary>
	/// 为了性能优化，强烈建议传入internalID
	/// </summary>
	public bool CanCraft(long internalID = 0)
	{
		if (internalID == 0)
		{
			internalID = CurrentInternalID;
		}
		IHandbookInfo info = GetInfo(internalID);

		// Artifacts need every crafting material in at least its listed amount; emblems need
		// essence of at least EssenceContains; other kinds cannot craft.
		if (avalonType == AvalonType.Artifacts)
		{
			List<Materials.MaterialElement> list = info.ConsumeMaterials.GetMaterials();
			for (int i = 0; i < list.Count; i++)
			{
				Materials.MaterialElement current = list[i];
				long itemCount = ItemBag.Instance.GetItemCount(current.internalID);
				if (itemCount < current.amount)
				{
					return false;
				}
			}
			return true;
		}
		else if (avalonType == AvalonType.Emblem)
		{
			return PlayerData.inst.userData.EmblemEssence >= info.EssenceContains;
		}
		return false;
	}

	/// <summary>
	/// 为了性能优化，强烈建议传入internalID
	/// </summary>
	public bool CanUpgrade(long internalID = 0)
	{
		if (internalID == 0)
		{
			internalID = CurrentInternalID;
		}


		// Artifacts compare the bag with the extra materials the next level adds;
		// GetUpgradeMaterialList returns null at the last level, which reads as no upgrade.
		if (avalonType == AvalonType.Artifacts)
		{
			List<Materials.MaterialElement> list = GetUpgradeMaterialList(internalID);
			if (list == null)
			{
				return false;
			}
			for (int i = 0; i < list.Count; i++)
			{
				Materials.MaterialElement current = list[i];
				long itemCount = ItemBag.Instance.GetItemCount(current.internalID);
				if (itemCount < current.amount)
				{
					return false;
				}
			}
			return true;
		}
		else if (avalonType == AvalonType.Emblem)
		{
			IHandbookInfo info = GetInfo(internalID);
			// Emblems upgrade with essence only, and only while a next level exists.
			if(info.NextLevelID > 0)
			{
				return PlayerData.inst.userData.EmblemEssence >= info.EssenceToNext;
			}
			else
			{
				return false;
			}
		}
		return false;
	}

	public const string GEM_PURITY_ITEM_ID = "item_equipment_gem_purity";

	/// <summary>
	/// A gem goes to its next level with the purity it holds (its exp) and the purity items the
	/// player has reaching the entry's EssenceToNext.
	/// </summary>
	public bool CanUpgrade(long internalID, GemData gemData)
	{
		// Artifacts and emblems hold no gem: their own rule answers.
		if (avalonType != AvalonType.Gem)
		{
			// Artifacts and emblems hold no gem, so their own rule answers and gemData is ignored.
			return CanUpgrade(internalID);
		}
		IHandbookInfo info = GetInfo(internalID);
		if (info == null || gemData == null || info.NextLevelID <= 0)
		{
			return false;
		}
		// The gem's own exp and the purity items in the bag add up: 30 exp plus 50 items reaches
		// an EssenceToNext of 80.
		return gemData.Exp + ItemBag.Instance.GetItemCount(GEM_PURITY_ITEM_ID) >= info.EssenceToNext;
	}

	/// <summary>
	/// The lord gems of the slot's shape for the slot's choice: first the gem set in that slot (its
	/// Pos is the slot index), then the gems set in no piece, those of one row, level and purity
	/// stacked into one card (overlapID lists the gem ids it stands for, Count their total).
	/// </summary>
	public List<AvalonArtifactComponentData> GetGemSimpleDataListByType(int gemType, EquipmentGemSlotItemDataVO.GemSlotItemDataVO slotItemDataVO)
	{
		List<AvalonArtifactComponentData> list = new List<AvalonArtifactComponentData>();
		GemData slotGem = slotItemDataVO != null ? slotItemDataVO.gemData : null;
		// The slot's own gem leads the list only when its shape matches; its card keeps its slot
		// index as Pos and lists just its own id.
		if (slotGem != null && (int)slotGem.GemType == gemType)
		{
			AvalonArtifactComponentData slotData = new AvalonArtifactComponentData(AvalonType.Gem, slotGem.ConfigId, slotItemDataVO.slotIndex, 1);
			slotData.gemData = slotGem;
			slotData.overlapID.Add(slotGem.ID);
			list.Add(slotData);
		}
		// Lord gems from the gem store, called with the slot gem's id, or -1 when the slot is
		// empty, are filtered by shape below.
		foreach (GemData gem in DBManager.inst.DB_Gems.GetEdibleGems(GemConstant.SlotType.lord, slotGem != null ? slotGem.ID : -1))
		{
			if ((int)gem.GemType != gemType)
			{
				continue;
			}
			// Only cards that are in no slot (Pos 0 or below) take part in stacking, matched on
			// config id, level and exp. Example: records of one config at level 3 and exp 0 with
			// quantities 2 and 1 make one card with Count 3 and both ids.
			AvalonArtifactComponentData stack = list.Find(x => x.Pos <= 0 && x.gemData.ConfigId == gem.ConfigId && x.gemData.Level == gem.Level && x.gemData.Exp == gem.Exp);
			if (stack == null)
			{
				// A new card starts at Count 0 so that the addition below adds the gem's own
				// quantity.
				stack = new AvalonArtifactComponentData(AvalonType.Gem, gem.ConfigId, 0, 0);
				stack.gemData = gem;
				list.Add(stack);
			}
			stack.Count += gem.Quantity;
			stack.overlapID.Add(gem.ID);
		}
		return list;
	}

	/// <summary>
	/// An entry can be upgraded while it names a next level; 0 for internalID means the current
	/// selection.
	/// </summary>
	public bool IsUpgradeable(long internalID = 0)
	{
		if (internalID == 0)
		{
			internalID = CurrentInternalID;
		}
		IHandbookInfo info = GetInfo(internalID);
		return info.NextLevelID > 0;
	}

	/// <summary>
	/// Lists what the next level costs beyond the current level's materials: each material of the
	/// next level minus the same material of this one, floored at zero. Example: current 10 iron,
	/// next 25 iron and 5 gold gives 15 iron and 5 gold. Materials only in the current level are
	/// dropped; null at the last level.
	/// </summary>
	public List<Materials.MaterialElement> GetUpgradeMaterialList(long internalID)
	{
		IHandbookInfo info = GetInfo(internalID);
		if (info.NextLevelID == 0)
		{
			return null;
		}
		List<Materials.MaterialElement> cost = new List<Materials.MaterialElement>();
		List<Materials.MaterialElement> oldCostList = info.ConsumeMaterials.GetMaterials();
		IHandbookInfo nextInfo = GetInfo(info.NextLevelID);
		List<Materials.MaterialElement> newCostList = nextInfo.ConsumeMaterials.GetMaterials();
		for (int i = 0; i < newCostList.Count; i++)
		{
			Materials.MaterialElement current = newCostList[i];
			Materials.MaterialElement same = null;
			for (int j = 0; j < oldCostList.Count; j++)
			{
				if (oldCostList[j].internalID == current.internalID)
				{
					same = oldCostList[j];
					break;
				}
			}
			long subCount = same != null ? Math.Max(0, current.amount - same.amount) : current.amount;
			Materials.MaterialElement sub = new Materials.MaterialElement(current.internalID, subCount);
			cost.Add(sub);
		}

		return cost;
	}

	#endregion artifact dialog

	#region shortcut jump

	/// <summary>
	/// 通过徽章/圣器读取绑定的IAP ID， 做了从avalonID到itemID到ItemType到groupID的转换
	/// </summary>
	public void ShowIAP(long avalonID)
	{
		// Walks from the config entry to its handbook id, handbook entry, sort entry and IAP
		// group; each missing step shows the same no-pack toast and stops.
		var info = GetInfo(avalonID);
		if (info == null)
		{
			UIManager.inst.toast.Show(Utils.XLAT("toast_building_totem_no_pack"));
			return;
		}

		var handbookID = GetHandbookID(info);
		var gemInfo = ConfigManager.inst.DB_GemHandbook.Get(handbookID);
		if (gemInfo == null)
		{
			UIManager.inst.toast.Show(Utils.XLAT("toast_building_totem_no_pack"));
			return;
		}
		long sortKey = 0;
		// DatabaseTools.UpdateData writes the handbook entry's sortId into sortKey through ref,
		// and that key selects the sort entry.
		DatabaseTools.UpdateData(gemInfo.sortId, ref sortKey);
		var sortInfo = ConfigManager.inst.DB_GemHandbookSort.Get(sortKey);
		if (sortInfo == null)
		{
			UIManager.inst.toast.Show(Utils.XLAT("toast_building_totem_no_pack"));
			return;
		}
		ShowIAPByGroupID(sortInfo.iapGroup);
	}

	/// <summary>
	/// 获取并打开IAP chest
	/// </summary>
	public static void ShowIAPByGroupID(long groupID)
	{
		// Opens the first package whose group internal id equals groupID, pinned in the
		// recommended-package dialog; when none matches, the no-pack toast shows instead.
		var packagePayload = IAPStorePackagePayload.Instance;
		var packageList = packagePayload.GetAllPackages();
		IAPStorePackage package = null;
		if (packageList != null && packageList.Count > 0)
		{
			for(int i = 0; i < packageList.Count; i++)
			{
				if(packageList[i].group.internalId == groupID)
				{
					package = packageList[i];
					break;
				}
			}
		}
		if (package == null)
		{
			UIManager.inst.toast.Show(Utils.XLAT("toast_building_totem_no_pack"));
		}
		else
		{
			var parameter = new IAPRecommendedPackageDialog.Parameter();
			parameter.package = package;
			parameter.fixPackage = true;
			UIManager.inst.OpenDlg("IAP/IAPRecommendedPackageDialog", parameter);
		}
	}

	#endregion shortcut jump

	#region local resource

	/// <summary>
	/// Icon names join a per-kind prefix with the slot type number; other kinds get an empty name.
	/// </summary>
	public string GetSlotIcon(long type)
	{
		if (avalonType == AvalonType.Artifacts)
		{
			return "icon_artifacts_type_" + type.ToString();
		}
		if (avalonType == AvalonType.Emblem)
		{
			return "emblem_type_" + type.ToString();
		}
		return string.Empty;
	}

	/// <summary>The name of each slot type, in the order of the slot table's GetAllSlotTypes.</summary>
	public List<string> GetAllSlotName()
	{
		// Slot types always come from the artifact slot table, while each name comes from
		// GetSlotName for this manager's kind.
		return ConfigManager.inst.DB_AvalonArtifactSlot.GetAllSlotTypes().ConvertAll(GetSlotName);
	}

	public string GetSlotName(long type)
	{
		if (avalonType == AvalonType.Artifacts)
		{
			return Utils.XLAT("building_artifact_slot_" + type.ToString());
		}
		else if (avalonType == AvalonType.Emblem)
		{
			// Emblem slot types run from 1 to 4 and map to EmblemType after subtracting one; types
			// outside that range get an empty name.
			if (type >= 1 && type <= 4)
			{
				switch ((int)(type - 1))
				{
					case (int)EmblemType.Blade:
						return Utils.XLAT("dragon_emblem_blade_name");
					case (int)EmblemType.Shield:
						return Utils.XLAT("dragon_emblem_shield_name");
					case (int)EmblemType.Strength:
						return Utils.XLAT("dragon_emblem_strength_name");
					case (int)EmblemType.King:
						return Utils.XLAT("dragon_emblem_king_name");
				}
			}
		}

		return string.Empty;
	}

	#endregion local resource

	#region emblem

	/// <summary>
	/// Stronghold level used by GetUnlockLevel when game config has no value.
	/// </summary>
	public const int UNLOCK_STRONGHOLD_LEVEL = 16;

	public const int MAX_SLOT_COUNT = 8;

	/// <summary>
	/// An emblem is new when its handbook entry's sort entry has a stage of 4 or more; a missing
	/// handbook or sort entry means not new.
	/// </summary>
	public bool IsNewEmblem(long emblemID)
	{
		var emblemInfo = GetInfo(emblemID);
		var itemInfo = ConfigManager.inst.DB_GemHandbook.Get(emblemInfo.HandbookID);
		if (itemInfo == null)
		{
			return false;
		}
		long sortID = 0;
		DatabaseTools.UpdateData(itemInfo.sortId, ref sortID);
		var sortInfo = ConfigManager.inst.DB_GemHandbookSort.Get(sortID);

		if (sortInfo == null)
		{
			return false;
		}
		return sortInfo.stage >= 4;
	}

	/// <summary>
	/// Skill-bar name that IsBenefitUnlocked passes to the dragon's skill data; screens set it
	/// before emblem benefits are checked.
	/// </summary>
	public string DragonUsablity;

	/// <summary>
	/// Uses slotIndex as the raw map key with no one-based shift, and always reads the emblem
	/// table, whatever this manager's kind is; an empty key or an unknown item gives null.
	/// </summary>
	public IHandbookInfo GetEmblemInfoBySlot(long slotIndex)
	{
		var dic = GetEquipDic();
		if (!dic.ContainsKey(slotIndex))
		{
			return null;
		}
		var itemID = dic[slotIndex];
		var emblemInfo = ConfigManager.inst.DB_DragonEmblem.GetInfoByItemID(itemID);
		if (emblemInfo == null)
		{
			return null;
		}
		return emblemInfo;
	}

	#endregion emblem

	/// <summary>
	/// Default entry for CanActivate, CanCraft, CanUpgrade and IsUpgradeable when they are called
	/// with 0.
	/// </summary>
	public long CurrentInternalID;
	public long CurrentPos;
	public bool CurrentHasCount;
	/// <summary>
	/// One-based slot position; IsBenefitUnlocked subtracts one to index the dragon's skill bar.
	/// </summary>
	public long CurrentSelectPos;
	/// <summary>The gem the gem screens work on (set by GemRepositoryMainDialog).</summary>
	public GemData gemData;
	/// <summary>The empty gem slot the success popup may set the gem the screen shows in.</summary>
	public EquipmentGemSlotItemDataVO.GemSlotItemDataVO CurrentGemSlotItemDataVO;
}
