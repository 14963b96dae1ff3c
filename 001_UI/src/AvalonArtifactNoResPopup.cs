/*
 * Lists, one line per shortage, what the manager's current entry still lacks, and offers a way to
 * buy more. OnShow picks what to check from the Parameter's state and the manager's AvalonType. An
 * Activation state checks the learning item, emblems check essence from the player's data, and
 * every other type checks each consume material against the bag. Each line reads "name
 * owned/needed", and the lines are joined by newlines into LabelDesc. The get-more handler is
 * attached in OnShow and cleared in OnHide.
 */
using System.Collections.Generic;
using UnityEngine;
using UI;

/// <summary>
/// Tells what the manager's current entry still lacks: the learning item to activate it, or the
/// materials (emblems: essence) to craft it; "get more" opens its pack.
/// </summary>
public class AvalonArtifactNoResPopup : Popup
{
    public UILabel LabelTitle;
    public UILabel LabelDesc;
    public UIButton ButtonGetMore;

    public class Parameter : Popup.PopupParameter
    {
        public AvalonArtifactState state;
    }

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        // A missing or wrong-typed parameter falls back to a default Parameter, whose state is the
        // enum's first value, Activation.
        Parameter param = orgParam as Parameter ?? new Parameter();
        AvalonArtifactManager manager = AvalonArtifactManager.Instance;
        IHandbookInfo info = manager.GetInfo(manager.CurrentInternalID);

        LabelTitle.text = Utils.XLAT("id_uppercase_not_enough_resources");
        List<string> lacks = new List<string>();
        if (param.state == AvalonArtifactState.Activation)
        {
            AddLack(lacks, info.LearningItemID, info.LearningItemValue);
        }
        else if (manager.AvalonType == AvalonType.Emblem)
        {
            long essence = PlayerData.inst.userData.EmblemEssence;
            ItemStaticInfo essenceItem = ConfigManager.inst.DB_Items.GetItem("item_dragon_emblem_essence");
            // Essence is listed only when short: with 30 owned and 50 needed the line reads the
            // essence item's name then "30/50", and the name is empty if the item table lacks it.
            if (essence < info.EssenceContains)
                lacks.Add((essenceItem != null ? essenceItem.LocName : string.Empty) + " " + essence + "/" + info.EssenceContains);
        }
        else
        {
            foreach (Materials.MaterialElement element in info.ConsumeMaterials.GetMaterials())
            {
                AddLack(lacks, element.internalID, element.amount);
            }
        }
        // When nothing is short the list is empty, and the label becomes an empty string.
        LabelDesc.text = string.Join("\n", lacks.ToArray());
        UIEventListener.Get(ButtonGetMore.gameObject).onClick = OnGetMoreClick;
    }

    public override void OnHide(UIControler.UIParameter orgParam = null)
    {
        base.OnHide(orgParam);
        UIEventListener.Get(ButtonGetMore.gameObject).onClick = null;
    }

    /// <summary>One line "name owned/needed" for an item the bag holds too few of.</summary>
    private static void AddLack(List<string> lacks, long itemID, long need)
    {
        long owned = ItemBag.Instance.GetItemCount(itemID);
        // Items held in full add no line, so only shortages appear.
        if (owned >= need)
            return;
        ItemStaticInfo item = ConfigManager.inst.DB_Items.GetItem(itemID);
        lacks.Add((item != null ? item.LocName : itemID.ToString()) + " " + owned + "/" + need);
    }

    private void OnGetMoreClick(GameObject go)
    {
        // Closes this popup first, then opens the pack for the same current entry.
        UIManager.inst.ClosePopup(ID);
        AvalonArtifactManager.Instance.ShowIAP(AvalonArtifactManager.Instance.CurrentInternalID);
    }

    public void OnClosePressed()
    {
        UIManager.inst.ClosePopup(ID);
    }
}
