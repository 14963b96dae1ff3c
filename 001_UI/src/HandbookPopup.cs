/*
 * Builds the whole handbook as a flat list of text lines and shows one pooled label per line.
 * Categories of the slot type come in the order the sort table gives them. Each category adds its
 * name, then each entry from the caller's delegate adds its item name with an optional name tip.
 * Each benefit of an entry then adds its own line with an optional benefit tip.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UI;

/// <summary>
/// The handbook of a slot type (artifacts, emblems, statues, gems): each category of the handbook
/// sort table in order, then its entries (from the caller's GetInfoListBySortID) with the caller's
/// name tip and each benefit with the caller's benefit tip, one line each.
/// </summary>
public class HandbookPopup : Popup
{
    public UILabel LabelTitle;
    public UIGrid Grid;
    public PrefabPool PrefabPool;
    public UIScrollView ScrollView;

    private List<UILabel> _labels;

    public class Parameter : Popup.PopupParameter
    {
        public string TitleKey;
        public GemConstant.SlotType SlotType;
        public Func<long, List<IHandbookInfo>> GetInfoListBySortID;
        public Func<long, string> GetNameTip;
        public Func<long, int, string> GetBenefitTip;
    }

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        // OnShow needs a Parameter with TitleKey, SlotType and GetInfoListBySortID set; the two
        // tip delegates may be null.
        Parameter param = orgParam as Parameter;
        LabelTitle.text = Utils.XLAT(param.TitleKey);

        List<string> lines = new List<string>();
        foreach (EquipmentGemHandbookSortInfo sortInfo in ConfigManager.inst.DB_GemHandbookSort.GetDatas(param.SlotType))
        {
            lines.Add(sortInfo.LocName);
            foreach (IHandbookInfo info in param.GetInfoListBySortID(sortInfo.internalId))
            {
                ItemStaticInfo item = info.ItemInfo;
                // An entry without item info still gets a line, empty apart from its tip.
                string line = item != null ? item.LocName : string.Empty;
                if (param.GetNameTip != null)
                    line += " " + param.GetNameTip(info.InternalID);
                lines.Add(line);
                List<Benefits.BenefitValuePair> benefits = info.GetBenefits();
                for (int i = 0; i < benefits.Count; i++)
                {
                    Benefits.BenefitValuePair pair = benefits[i];
                    string benefit = pair.propertyDefinition.Name + " " + pair.propertyDefinition.ConvertToDisplayString(pair.value);
                    if (param.GetBenefitTip != null)
                        benefit += " " + param.GetBenefitTip(info.InternalID, i);
                    lines.Add(benefit);
                }
            }
        }

        // Two categories, each with one entry of three benefits, make 2 + 2 + 6 = 10 lines and so
        // 10 labels.
        PrefabPool.GetSpawnCount(lines.Count, ref _labels, true);
        for (int i = 0; i < lines.Count; i++)
        {
            _labels[i].text = lines[i];
        }
        // Lays out the grid after all texts are set, then scrolls back to the start.
        Grid.Reposition();
        ScrollView.ResetPosition();
    }

    public void OnClosePressed()
    {
        UIManager.inst.ClosePopup(ID);
    }
}
