/*
 * Decodes a dragon knight row: level, spirit, dungeon progress and the per-stage challenge
 * history. IsCompleted compares a stage against the current chapter and stage, and equipments
 * builds a fresh EquipmentSlots view for this uid on each read.
 */
using System.Collections;
using System.Collections.Generic;

namespace DB
{
	/// <summary>
	/// 龙骑士（data里的"dragon_knight"，按uid存）：等级Level、体力Spirit。
	/// </summary>
	public class DragonKnightData
	{
		/// <summary>地下城的挑战记录（"dungeon"里的"history"：章节 -> {关卡 -> 今天挑战的次数}）。</summary>
		public class DungeonHistory
		{
			public Dictionary<int, Dictionary<int, long>> historyDic = new Dictionary<int, Dictionary<int, long>>();

			public bool Decode(Hashtable data)
			{
				// A missing dungeon or history keeps the previous history and reports no change,
				// while a present one rebuilds it whole and reports a change.
				Hashtable history = data == null ? null : data["history"] as Hashtable;
				if (history == null)
					return false;
				historyDic.Clear();
				foreach (DictionaryEntry chapter in history)
				{
					int chapterNumber = 0;
					Hashtable stages = chapter.Value as Hashtable;
					if (stages == null || !DatabaseTools.UpdateData(chapter.Key, ref chapterNumber))
						continue;
					Dictionary<int, long> times = new Dictionary<int, long>();
					foreach (DictionaryEntry stage in stages)
					{
						int stageNumber = 0;
						long count = 0;
						// As with chapter keys, a stage numbered 0 reads as unchanged from its
						// starting 0 and is dropped. A missing or unreadable count stores 0.
						DatabaseTools.UpdateData(stage.Value, ref count);
						if (DatabaseTools.UpdateData(stage.Key, ref stageNumber))
							times[stageNumber] = count;
					}
					historyDic[chapterNumber] = times;
				}
				return true;
			}
		}

		public long uid;
		public int Level;
		public long Spirit;
		/// <summary>地下城的进度：已开放的最远章节与关卡（"chapter"、"stage"），之前的关卡都已通过。</summary>
		public int CurrentChapter;
		public int CurrentStage;
		/// <summary>正在地下城里（"in_dungeon"）。</summary>
		public bool IsInDungeon;
		public DungeonHistory DungeonData = new DungeonHistory();

		/// <summary>该关卡已通过：在当前进度之前。</summary>
		public bool IsCompleted(int chapter, int stage)
		{
			// Example: at chapter 2 stage 3, the stages (1, 9) and (2, 2) are completed, but (2,
			// 3) is not.
			return chapter < CurrentChapter || (chapter == CurrentChapter && stage < CurrentStage);
		}

		public EquipmentSlots equipments
		{
			get { return new EquipmentSlots(BagType.DragonKnight, uid); }
		}

		public bool Decode(Hashtable data)
		{
			bool ret = false;
			ret |= DatabaseTools.UpdateData(data, "uid", ref uid);
			ret |= DatabaseTools.UpdateData(data, "level", ref Level);
			ret |= DatabaseTools.UpdateData(data, "spirit", ref Spirit);
			ret |= DatabaseTools.UpdateData(data, "chapter", ref CurrentChapter);
			ret |= DatabaseTools.UpdateData(data, "stage", ref CurrentStage);
			ret |= DatabaseTools.UpdateData(data, "in_dungeon", ref IsInDungeon);
			ret |= DungeonData.Decode(data["dungeon"] as Hashtable);
			return ret;
		}
	}
}
