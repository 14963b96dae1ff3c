/*
 * Renders the emblem screen for one usability when DragonEmblemMainDialog asks for it, in three
 * steps. SetData fills the essence count, the eight skill-bar slots and the tab red points.
 * SetSkillBarSlotListSelected then highlights a slot, writes the usability and slot position into
 * AvalonArtifactManager and fills the treasury from the manager. SetTreasuryViewSelected shows the
 * info panel for the chosen component.
 */
using System.Collections.Generic;
using UnityEngine;
using DB;

/// <summary>
/// Lays out the skill bar, essence count and the emblem list for one usability, and each tab's red
/// point for that tab's usability.
/// </summary>
public class DragonEmblemMainView : MonoBehaviour
{
    public UIButtonBar tab;
    public UILabel emblemlabel;
    public List<GameObject> tabRedPointList;
    public List<DragonEmblemSkillBarSlot> skillBarSlotList;
    public UIScrollView scollView;
    public DragonEmblemTreasuryView treasuryView;
    public DragonEmblemHandbookInfoView handbookInfoView;
    public DragonEmblemInfoView emblemInfoView;
    public BuildingStatueTween tween;
    /// <summary>
    /// The scroll view focuses on the selected slot only at the first selection after this view is
    /// created.
    /// </summary>
    private bool _isFirst = true;

    public void SetData(string usability, System.Action<string, int, long> onClickSkillBarSlot)
    {
        emblemlabel.text = Utils.FormatThousands(ItemBag.Instance.GetItemCount("item_dragon_emblem_essence").ToString());
        List<long> dragonSkillBarList = PlayerData.inst.dragonData.Skills.GetSkillBar(usability);
        // All eight slots are filled, so skillBarSlotList needs at least eight entries. Slots past
        // the bar's length get skill id 0 and draw as empty or locked.
        for (int i = 0; i < 8; i++)
        {
            if (null != dragonSkillBarList && i < dragonSkillBarList.Count)
            {
                skillBarSlotList[i].SetData(PlayerData.inst.dragonData.Uid, usability, i, dragonSkillBarList[i], onClickSkillBarSlot);
            }
            else
            {
                skillBarSlotList[i].SetData(PlayerData.inst.uid, usability, i, 0, onClickSkillBarSlot);
            }
        }
        int count = tabRedPointList.Count;
        for (int i = 0; i < count; i++)
        {
            // Each tab's red point takes the state of its own usability, in the tab order that
            // DragonEmblemMainDialog switches them.
            NGUITools.SetActive(tabRedPointList[i], DragonEmblemManager.Instance.DragonEmblemRedPoint(DragonSkillConfigDialog.USABILITIES[i]));
        }
    }

    public void SetScrollView(DragonEmblemLastData curLastData)
    {
        // With no snapshot the scroll view resets; otherwise both values saved by the dialog are
        // restored.
        if (curLastData == null)
        {
            scollView.ResetPosition();
            return;
        }
        scollView.gameObject.transform.localPosition = curLastData.scrollViewPos;
        scollView.panel.clipOffset = curLastData.panelClipOffset;
    }

    public void SetSkillBarSlotListSelected(string usability, int slotIndex, System.Action<AvalonArtifactComponent, bool> onClickHandBookOrData)
    {
        for (int i = 0; i < 8; i++)
        {
            skillBarSlotList[i].SetSelect(usability, slotIndex);
        }
        if (_isFirst)
        {
            Utils.FocusOnChild(scollView, skillBarSlotList[slotIndex].transform);
            _isFirst = false;
        }
        // The manager counts positions from 1, so slot 0 is position 1 and slot 7 is position 8.
        int pos = slotIndex + 1;
        AvalonArtifactManager.Instance.DragonUsablity = usability;
        AvalonArtifactManager.Instance.CurrentPos = pos;
        long slotType = AvalonArtifactManager.Instance.GetSlotTypeByIndex(pos);
        List<IHandbookInfo> infoList = AvalonArtifactManager.Instance.GetInfoListBySlotType(slotType);
        List<AvalonArtifactComponentData> dataList = AvalonArtifactManager.Instance.GetSimpleDataListByType(pos, slotType);
        treasuryView.SetData(infoList, dataList, onClickHandBookOrData);
    }

    public void SetTreasuryViewSelected(AvalonArtifactComponentData data)
    {
        // Data with no count shows the handbook panel, and owned data shows the emblem panel; the
        // treasury then moves its highlight to this data.
        NGUITools.SetActive(handbookInfoView.gameObject, data.Count <= 0);
        NGUITools.SetActive(emblemInfoView.gameObject, data.Count > 0);
        if (data.Count <= 0)
        {
            handbookInfoView.SetData(data);
        }
        else
        {
            emblemInfoView.SetData(data);
        }
        treasuryView.SetSelected(data);
    }
}
