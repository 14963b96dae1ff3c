/*
 * OnOpen resolves the emblem's config row, subscribes to the manager's smelt response and
 * refreshes. The smelt button requests every available copy at once. When the response arrives,
 * DragonEmblemManager's listeners get the emblem and the view is recounted. OnClose removes the
 * subscription that OnOpen added.
 */
using System.Collections;
using UnityEngine;
using UI;

/// <summary>
/// Smelting one kind of emblem into essence: the emblem (EmblemID), how many are at hand and not
/// worn, the essence they give; the smelt button sends them all (dragon:emblemMelting).
/// </summary>
public class DragonEmblemSmeltDialog : Dialog
{
    public class Parameter : DialogParameter
    {
        public long EmblemID;
    }

    public UITexture iconTexture;
    public UILabel nameLabel;
    public UILabel countLabel;
    public UILabel essenceLabel;
    public UIButton smeltBtn;

    private DragonEmblemInfo _info;
    private long _count;

    public override void OnOpen(UIControler.UIParameter orgParam = null)
    {
        base.OnOpen(orgParam);
        Parameter param = orgParam as Parameter;
        // An unknown EmblemID or a missing parameter leaves _info null, so Refresh shows a count
        // of 0 and disables the button.
        _info = param != null ? ConfigManager.inst.DB_DragonEmblem.GetInfo(param.EmblemID) : null;
        AvalonArtifactManager.GetInstance(AvalonType.Emblem).OnRequestSmelt += OnResponseSmelt;
        Refresh();
    }

    public override void OnClose(UIControler.UIParameter orgParam = null)
    {
        // This mirrors the subscription in OnOpen, so a closed dialog no longer reacts to smelt
        // responses.
        AvalonArtifactManager.GetInstance(AvalonType.Emblem).OnRequestSmelt -= OnResponseSmelt;
        base.OnClose(orgParam);
    }

    private void Refresh()
    {
        // Available copies only; the count is 0 when there is no config row.
        _count = _info != null ? AvalonArtifactManager.GetInstance(AvalonType.Emblem).GetAvailableCountByItemID(_info.itemID) : 0;
        nameLabel.text = _info != null ? _info.LocName : string.Empty;
        if (_info != null)
            BuilderFactory.Instance.HandyBuild(iconTexture, _info.ImagePath);
        countLabel.text = _count.ToString();
        // The essence is essenceContains times the count. For example, 5 per emblem × 3 copies =
        // 15.
        essenceLabel.text = (_info != null ? _info.essenceContains * _count : 0).ToString();
        smeltBtn.isEnabled = _count > 0;
    }

    public void OnClickSmeltBtn()
    {
        // _count is positive only when _info was found, so _info can be used below.
        if (_count <= 0)
            return;
        Hashtable items = new Hashtable();
        // The request maps the item id, as a string, to the number to smelt.
        items[_info.itemID.ToString()] = _count;
        AvalonArtifactManager.GetInstance(AvalonType.Emblem).RequestSmelt(items);
    }

    private void OnResponseSmelt()
    {
        if (DragonEmblemManager.Instance.OnSmeltDataChanged != null)
            DragonEmblemManager.Instance.OnSmeltDataChanged(_info);
        // The recount after the smelt lowers the count, normally to 0, which disables the button
        // again.
        Refresh();
    }

    public void OnClosePressed()
    {
        UIManager.inst.BackToPreDlg();
    }
}
