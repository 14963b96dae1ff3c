/*
 * Supplies display entries for a score target whose condition names a hero equipment piece, read
 * from the hero equipment config. UIData builds the entry once. It adds an enhancement level from
 * the player's hero inventory and an extra label from MainInfo.Param1. EmptyUIData builds a new
 * placeholder on each read, named by equipment type through the current group's type-to-name
 * table, with an icon path built from that type.
 */
using UnityEngine;
using I2.Loc;
using DB;
using System.Collections.Generic;

public class TimeLimitedGoalScoreTargetEquipData : TimeLimitedGoalScoreTargetData
{
    TimeLimitedGoalUIData _UIData;

    public TimeLimitedGoalScoreTargetEquipData()
    {

    }

    public TimeLimitedGoalScoreTargetEquipData(long id)
    {
        DataId = id;
    }

    /// <summary>
    /// Every read allocates a new placeholder; the cached entry used by UIData is left untouched.
    /// </summary>
    public override TimeLimitedGoalUIData EmptyUIData
    {
        get
        {
            TimeLimitedGoalUIData _UIData = new TimeLimitedGoalUIData();
            string condition = MainInfo.Condition;
            ConfigEquipmentMainInfo equipment = ConfigManager.inst.GetEquipmentMain(BagType.Hero).GetData(condition);
            _UIData.Type = equipment.type;
            string typeName = string.Empty;
            Dictionary<long, string> nameInfo = ConfigManager.inst.DB_TimeLimitGoalScoreMain.GetCurrentGroupTypeToName();
            // A type missing from the table leaves the name empty before translation.
            if (nameInfo.ContainsKey(equipment.type))
            {
                typeName = nameInfo[equipment.type];
            }
            _UIData.Name = Utils.XLAT(typeName);
            _UIData.IsEmpty = true;
            _UIData.Quality = 0;
            _UIData.Score = 0;
            _UIData.MaxCount = MainInfo.MaxNum;
            // For example, equipment type 3 gives "Texture/Equipment/icon_equipment_3".
            _UIData.ImagePath = "Texture/Equipment/icon_equipment_" + equipment.type;
            _UIData.DataId = DataId;
            return _UIData;
        }
    }

    public override TimeLimitedGoalUIData UIData
    {
        get
        {
            // Built once per instance and returned unchanged on later reads.
            if (_UIData == null)
            {
                _UIData = new TimeLimitedGoalUIData();
                string condition = MainInfo.Condition;
                ConfigEquipmentMainInfo equipment = ConfigManager.inst.GetEquipmentMain(BagType.Hero).GetData(condition);
                // Looks up the player's own copy in the hero bag by the equipment's internal id.
                // When this returns null, Enhand stays at its default.
                InventoryItemData itemData = DBManager.inst.GetInventory(BagType.Hero).GetMyItemByInternalID(equipment.internalId);
                _UIData.Name = equipment.LocName;
                _UIData.Type = equipment.type;
                _UIData.Quality = equipment.quality;
                _UIData.Score = MainInfo.Score;
                _UIData.ImagePath = equipment.ImagePath;
                _UIData.MaxCount = MainInfo.MaxNum;
                _UIData.DataId = DataId;
                long tempExtradata = 0;
                // Param1 is parsed only to decide whether to show it. "5" gives ExtraData "+5".
                // "0", a negative value or non-numeric text leave ExtraData unset, because a
                // failed TryParse yields 0.
                long.TryParse(MainInfo.Param1, out tempExtradata);
                if (tempExtradata > 0)
                {
                    _UIData.ExtraData = "+" + MainInfo.Param1;
                }
                if (itemData != null)
                {
                    _UIData.Enhand = itemData.enhanced;
                }
            }
            return _UIData;
        }
    }
}
