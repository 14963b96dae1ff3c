/*
 * Shows the current entry's present and next level along with the cost of reaching it, then sends
 * the upgrade. A handbook manager in OpenParameter takes over the info lookup, the upgrade check
 * and the request. Without one, AvalonArtifactManager does all three, keyed by its
 * CurrentInternalID. The upgrade button is enabled only when the chosen manager's CanUpgrade
 * agrees, and the popup closes once the request is sent. The handler is attached in OnShow and
 * removed in OnHide.
 */
using System.Collections.Generic;
using UnityEngine;
using UI;

/// <summary>
/// Upgrades the current entry (AvalonArtifactManager.Instance.CurrentInternalID) to its next level:
/// shows both levels and the cost, and sends the upgrade through the given handbook manager
/// (statues) or AvalonArtifactManager (artifacts, emblems).
/// </summary>
public class AvalonArtifactUpgradePopup : Popup
{
    public UITexture TexIcon;
    public UITexture TexFrame;
    public UILabel LabelName;
    public UILabel LabelLevelFrom;
    public UILabel LabelLevelTo;
    public UILabel LabelCost;
    public UIButton ButtonUpgrade;

    public class OpenParameter : Popup.PopupParameter
    {
        /// <summary>Set for a handbook of its own (statues); else AvalonArtifactManager.Instance answers.</summary>
        public HandbookManager manager;
    }

    private OpenParameter _param;
    private IHandbookInfo _info;

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        // A missing or wrong-typed parameter leaves manager null, so AvalonArtifactManager serves
        // every step.
        _param = orgParam as OpenParameter ?? new OpenParameter();
        AvalonArtifactManager avalon = AvalonArtifactManager.Instance;
        _info = _param.manager != null ? _param.manager.GetInfo(avalon.CurrentInternalID) : avalon.GetInfo(avalon.CurrentInternalID);
        ItemStaticInfo itemInfo = _info.ItemInfo;

        LabelName.text = itemInfo.LocName;
        LabelName.color = EquipmentManager.Instance.GetColorWithQuality(itemInfo.Quality);
        BuilderFactory.Instance.HandyBuild(TexIcon, itemInfo.ImagePath);
        BuilderFactory.Instance.HandyBuild(TexFrame, itemInfo.QualityImagePath);
        LabelLevelFrom.text = "+" + _info.Level;
        // Without next-level info the target label stays empty, while the source label still shows
        // a value such as "+5".
        LabelLevelTo.text = _info.NextLevelInfo != null ? "+" + _info.NextLevelInfo.Level : string.Empty;
        LabelCost.text = GetCostText();
        ButtonUpgrade.isEnabled = CanUpgrade();
        UIEventListener.Get(ButtonUpgrade.gameObject).onClick = OnUpgradeClick;
    }

    public override void OnHide(UIControler.UIParameter orgParam = null)
    {
        base.OnHide(orgParam);
        UIEventListener.Get(ButtonUpgrade.gameObject).onClick = null;
    }

    /// <summary>Statues and emblems cost essence ("owned/needed"); artifacts the materials the next level adds.</summary>
    private string GetCostText()
    {
        if (_info.AvalonType == AvalonType.BuildingStatue)
        {
            // Statue essence is counted as a bag item, unlike emblem essence below, which comes
            // from the player's user data. Both read "owned/needed" against EssenceToNext, for
            // example "120/200".
            return Utils.XLAT("item_building_statue_essence") + " " + ItemBag.Instance.GetItemCount(BuildingStatueManager.STATUE_ESSENCE_ITEM_ID) + "/" + _info.EssenceToNext;
        }
        if (_info.AvalonType == AvalonType.Emblem)
        {
            return Utils.XLAT("item_dragon_emblem_essence") + " " + PlayerData.inst.userData.EmblemEssence + "/" + _info.EssenceToNext;
        }
        List<string> lines = new List<string>();
        // Any other type lists each upgrade material as "name owned/needed", falling back to the
        // item ID when the table lacks the item. A null list yields an empty cost text.
        List<Materials.MaterialElement> cost = AvalonArtifactManager.Instance.GetUpgradeMaterialList(_info.InternalID);
        if (cost != null)
        {
            foreach (Materials.MaterialElement element in cost)
            {
                ItemStaticInfo item = ConfigManager.inst.DB_Items.GetItem(element.internalID);
                lines.Add((item != null ? item.LocName : element.internalID.ToString()) + " " + ItemBag.Instance.GetItemCount(element.internalID) + "/" + element.amount);
            }
        }
        return string.Join("\n", lines.ToArray());
    }

    private bool CanUpgrade()
    {
        // The handbook manager judges from the info itself, while AvalonArtifactManager judges
        // from the internal ID.
        return _param.manager != null ? _param.manager.CanUpgrade(_info) : AvalonArtifactManager.Instance.CanUpgrade(_info.InternalID);
    }

    private void OnUpgradeClick(GameObject go)
    {
        if (_param.manager != null)
        {
            _param.manager.RequestUpgrade(_info);
        }
        else
        {
            AvalonArtifactManager manager = AvalonArtifactManager.Instance;
            // Emblems name the slot they are shown for by CurrentSelectPos, artifacts by CurrentPos.
            manager.RequestUpgrade(_info.ItemID, _info.AvalonType == AvalonType.Emblem ? manager.CurrentSelectPos : manager.CurrentPos);
        }
        // Closes right after the request is sent, whichever manager handled it.
        UIManager.inst.ClosePopup(ID);
    }

    public void OnClosePressed()
    {
        UIManager.inst.ClosePopup(ID);
    }
}
