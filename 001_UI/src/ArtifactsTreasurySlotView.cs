/*
 * Lists the slots of one artifact type and keeps the selected slot in step with the artifact
 * manager. Initialize subscribes to five manager events, and Dispose must undo them and reset the
 * shared selected slot. SetData refreshes every nav tab, then picks the tab for the given slot's
 * type. OnSlotNavSelect rebuilds the slot grid for that tab and selects the given slot, or the
 * first one. After each manager event SetData reruns with the manager's CurrentPos.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class ArtifactsTreasurySlotView : MonoBehaviour
{
    [SerializeField] private UIButtonBar _buttonBar;
    [SerializeField] private ArtifactsTreasurySlotNavComponent[] _slotNavComponentList;
    [SerializeField] private ArtifactsTreasurySlotComponent _templateSlot;
    [SerializeField] private UIGrid _gridSlot;

    private AvalonArtifactSlotInfo _slotInfo;
    private Action<long, bool> _callbackSelect;

    private GameObjectPool _poolSlot = new GameObjectPool();
    private List<ArtifactsTreasurySlotComponent> _componentList = new List<ArtifactsTreasurySlotComponent>();

    public void Initialize(Action<long, bool> callbackSelect)
    {
        _callbackSelect = callbackSelect;

        _templateSlot.gameObject.SetActive(false);
        _poolSlot.Initialize(_templateSlot.gameObject, _gridSlot.gameObject);

        // OnSlotNavSelect runs each time the tab bar reports a selection, including tab changes
        // made by SetData.
        _buttonBar.OnSelectedHandler = OnSlotNavSelect;

        AvalonArtifactManager.Instance.OnRequestEmbedOrRemove += OnRequestEmbedOrRemove;
        AvalonArtifactManager.Instance.OnRequestSmelt += OnRequestSmelt;
        AvalonArtifactManager.Instance.OnRequestUpgrade += OnRequestUpgrade;
        AvalonArtifactManager.Instance.OnRequestLearn += OnRequestLearn;
        AvalonArtifactManager.Instance.OnRequestCraft += OnRequestCraft;
    }

    public void Dispose()
    {
        AvalonArtifactManager.Instance.OnRequestEmbedOrRemove -= OnRequestEmbedOrRemove;
        AvalonArtifactManager.Instance.OnRequestSmelt -= OnRequestSmelt;
        AvalonArtifactManager.Instance.OnRequestUpgrade -= OnRequestUpgrade;
        AvalonArtifactManager.Instance.OnRequestLearn -= OnRequestLearn;
        AvalonArtifactManager.Instance.OnRequestCraft -= OnRequestCraft;

        _buttonBar.OnSelectedHandler = null;
        // Clears the static selection so no slot from this view stays marked as current.
        ArtifactsTreasurySlotComponent.Current = null;
    }

    public void SetData(long slotID)
    {
        // Stored so OnSlotNavSelect can find and select this slot after rebuilding the grid.
        _slotInfo = ConfigManager.inst.DB_AvalonArtifactSlot.GetInfoBySlotID(slotID);

        // Tab index is slot type minus one, so slot type 3 maps to tab 2; _slotNavComponentList
        // must be ordered by slot type starting at 1.
        int navIndex = (int)(_slotInfo.slotType - 1);
        for (int i = 0; i < _slotNavComponentList.Length; ++i)
        {
            _slotNavComponentList[i].SetData();
        }

        // When the tab is already selected, OnSlotNavSelect is called directly. Otherwise, setting
        // SelectedIndex is left to trigger it through OnSelectedHandler.
        if (navIndex == _buttonBar.SelectedIndex)
        {
            OnSlotNavSelect(navIndex);
        }
        else
        {
            _buttonBar.SelectedIndex = navIndex;
        }
    }

    private void OnSlotNavSelect(int index)
    {
        ArtifactsTreasurySlotNavComponent nav = _slotNavComponentList[index];

        // Old slot tiles go back to the pool before the grid is rebuilt for the chosen type.
        for (int i = 0; i < _componentList.Count; ++i)
        {
            _poolSlot.Release(_componentList[i].gameObject);
        }
        _componentList.Clear();

        Dictionary<long, long> artifacts = PlayerData.inst.playerCityData.ArtifactsDic;
        List<AvalonArtifactSlotInfo> slotInfoList = ConfigManager.inst.DB_AvalonArtifactSlot.GetInfoBySlotType(nav.SlotType);
        // If no slots of this type exist, the grid stays empty and nothing is selected.
        if (slotInfoList.Count > 0)
        {
            for (int i = 0; i < slotInfoList.Count; ++i)
            {
                AvalonArtifactSlotInfo slotInfo = slotInfoList[i];
                long itemID = 0;
                artifacts.TryGetValue(slotInfo.slotID, out itemID);

                ArtifactsTreasurySlotComponent com = _poolSlot.AddChild(_gridSlot.gameObject).GetComponent<ArtifactsTreasurySlotComponent>();
                com.SetData(slotInfo, itemID, OnSlotSelected);
                com.gameObject.SetActive(true);

                _componentList.Add(com);
            }
            _gridSlot.Reposition();

            // Falls back to the first slot when the stored slot is not of this tab's type, for
            // example after the player taps another tab.
            int toSelectIndex = 0;
            for (int i = 0; i < _componentList.Count; ++i)
            {
                ArtifactsTreasurySlotComponent slot = _componentList[i];
                if (slot.SlotInfo.slotID == _slotInfo.slotID)
                {
                    toSelectIndex = i;
                    break;
                }
            }

            ArtifactsTreasurySlotComponent toSelected = _componentList[toSelectIndex];
            // Passes click as false, so the owner's callback can tell this selection apart from a
            // tap.
            toSelected.Select(false);
        }
    }

    private void OnSlotSelected(long slotID, bool click)
    {
        if (_callbackSelect != null)
        {
            _callbackSelect(slotID, click);
        }
    }

    /// <summary>
    /// Each manager event rebuilds the view from the manager's CurrentPos, so the tabs, notify
    /// marks and slots show the changed state.
    /// </summary>
    private void OnRequestSmelt()
    {
        this.SetData(AvalonArtifactManager.Instance.CurrentPos);
    }

    private void OnRequestEmbedOrRemove(long itemID, long pos)
    {
        this.SetData(AvalonArtifactManager.Instance.CurrentPos);
    }

    private void OnRequestUpgrade(long itemID, long pos)
    {
        this.SetData(AvalonArtifactManager.Instance.CurrentPos);
    }

    private void OnRequestLearn(long itemID)
    {
        this.SetData(AvalonArtifactManager.Instance.CurrentPos);
    }

    private void OnRequestCraft(long itemID)
    {
        this.SetData(AvalonArtifactManager.Instance.CurrentPos);
    }
}
