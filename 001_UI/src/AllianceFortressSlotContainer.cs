/*
 * Builds the garrison list. SetData clears its earlier rows, clones the hidden label template for
 * each march that resolves and isn't a scout, shows the owner's name and lays the grid out again.
 * _slots keeps the clones so Clear can destroy them and SlotCount can count them.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The garrison of the fortress detail dialog: one row per march holding the fortress (its
/// owner's name), laid out in a grid.
/// </summary>
public class AllianceFortressSlotContainer : MonoBehaviour
{
    [SerializeField]
    private UIGrid _grid;
    [SerializeField]
    private UILabel _slotTemplate;

    private readonly List<UILabel> _slots = new List<UILabel>();

    public int SlotCount
    {
        get { return _slots.Count; }
    }

    public void SetData(DB.AllianceFortressData data, TileData tile)
    {
        Clear();
        _slotTemplate.gameObject.SetActive(false);
        foreach (long marchId in AllianceBuildUtils.GetSlotData(data))
        {
            DB.MarchData march = DB.DBManager.inst.DB_March.Get(marchId);
            // Ids with no march row and scout marches get no row, so SlotCount can be lower than
            // the number of ids.
            if (march == null || march.type == DB.MarchData.MarchType.scout)
                continue;
            GameObject go = NGUITools.AddChild(_grid.gameObject, _slotTemplate.gameObject);
            go.SetActive(true);
            UILabel label = go.GetComponent<UILabel>();
            label.text = march.ownerUserName;
            _slots.Add(label);
        }
        _grid.Reposition();
    }

    public void Clear()
    {
        foreach (UILabel slot in _slots)
        {
            Destroy(slot.gameObject);
        }
        _slots.Clear();
    }
}
