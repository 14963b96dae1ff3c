using System;
using UnityEngine;

/// <summary>
/// The artifacts (or emblems) a slot can take: the learnable blueprints of its type, then the
/// worn and owned ones. Picking one makes it the manager's current entry and reports it to
/// CallbackSelect; the mask reports CallbackClose.
/// </summary>
public class AvalonArtifactTreasuryView : MonoBehaviour
{
    public DragonEmblemTreasuryView Treasury;
    public UIButton ButtonMask;

    public Action<AvalonArtifactComponentData, bool> CallbackSelect;
    public Action CallbackClose;

    private long _pos;
    private UIPanel _panel;

    public UIPanel Panel
    {
        get
        {
            if (_panel == null)
                _panel = GetComponent<UIPanel>();
            return _panel;
        }
    }

    public void Init()
    {
        UIEventListener.Get(ButtonMask.gameObject).onClick = OnMaskClick;
        AvalonArtifactManager.Instance.OnRequestEmbedOrRemove += OnDataChanged;
        AvalonArtifactManager.Instance.OnRequestCraft += OnCraftOrLearn;
        AvalonArtifactManager.Instance.OnRequestLearn += OnCraftOrLearn;
        AvalonArtifactManager.Instance.OnRequestUpgrade += OnDataChanged;
    }

    public void Dispose()
    {
        UIEventListener.Get(ButtonMask.gameObject).onClick = null;
        AvalonArtifactManager.Instance.OnRequestEmbedOrRemove -= OnDataChanged;
        AvalonArtifactManager.Instance.OnRequestCraft -= OnCraftOrLearn;
        AvalonArtifactManager.Instance.OnRequestLearn -= OnCraftOrLearn;
        AvalonArtifactManager.Instance.OnRequestUpgrade -= OnDataChanged;
    }

    /// <summary>Lists the slot the manager's CurrentPos names.</summary>
    public void SetData()
    {
        SetData(AvalonArtifactManager.Instance.CurrentPos);
    }

    public void SetData(long pos)
    {
        _pos = pos;
        AvalonArtifactManager manager = AvalonArtifactManager.Instance;
        // Emblem slots are named by CurrentSelectPos, artifact slots by CurrentPos.
        if (manager.AvalonType == AvalonType.Emblem)
            manager.CurrentSelectPos = pos;
        else
            manager.CurrentPos = pos;
        long slotType = manager.GetSlotTypeByIndex(pos);
        Treasury.SetData(manager.GetInfoListBySlotType(slotType), manager.GetSimpleDataListByType(pos, slotType), OnSelect);
    }

    private void OnSelect(AvalonArtifactComponent component, bool click)
    {
        AvalonArtifactComponentData data = component.Data;
        AvalonArtifactManager manager = AvalonArtifactManager.Instance;
        manager.CurrentInternalID = data.ArtifactInfo.InternalID;
        manager.CurrentHasCount = data.Count > 0;
        Treasury.SetSelected(data);
        if (CallbackSelect != null)
            CallbackSelect(data, click);
    }

    private void OnDataChanged(long itemID, long pos)
    {
        SetData(_pos);
    }

    private void OnCraftOrLearn(long itemID)
    {
        SetData(_pos);
    }

    private void OnMaskClick(GameObject go)
    {
        if (CallbackClose != null)
            CallbackClose();
    }
}
