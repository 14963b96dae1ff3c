/*
 * Fills the decoration group grid of the appearance screen and keeps one group selected. Show
 * rebuilds the slots and subscribes to job and city updates, and each of those updates rebuilds
 * the grid again. Hide releases the slots and unsubscribes. Slot clicks come back through
 * OnGroupItemClick, which fills the detail view, remembers the group and raises
 * OnCastleGroupClicked for the owning dialog.
 */
using System.Collections.Generic;
using DB;
using UnityEngine;

public class BuildingDecorationItemView : MonoBehaviour
{
	[SerializeField] private UIScrollView _scrollView;
	[SerializeField] private UIGrid _grid;
	[SerializeField] private GameObject _itemPrefab;
	[SerializeField] private BuildingDecorationDetailView _detailView;
	/// <summary>
	/// The last picked group. It survives rebuilds, so ShowDefaultPickedItem can select it again
	/// after a job or city update.
	/// </summary>
	private CastleDisplayGroupInfo _defaultGroupInfo;

	public System.Action<CastleDisplayGroupInfo> OnCastleGroupClicked;

	private Dictionary<long, BuildingDecorationSlot> _itemDict = new Dictionary<long, BuildingDecorationSlot>();
	private GameObjectPool _itemPool = new GameObjectPool();

	public void Show()
	{
		ClearData();
		_itemPrefab.SetActive(false);
		UpdateUI();
		AddEventHandler();
	}

	public void Hide()
    {
		ClearData();
		RemoveEventHandler();
	}

	private void ShowDefaultPickedItem()
	{
		// With nothing remembered, the group named by the player's current city decoration is
		// used.
		if(_defaultGroupInfo == null && !string.IsNullOrEmpty(PlayerData.inst.playerCityData.decoration))
        {
			_defaultGroupInfo = ConfigManager.inst.DB_CastleDisplayGroup.Get(PlayerData.inst.playerCityData.decoration);
		}
		if (_defaultGroupInfo == null)
		{
			// Slot 0 is the default appearance with no group, so it is picked when no group is
			// known.
			if(_itemDict.ContainsKey(0))
            {
				_itemDict[0].OnSlotClick();
            }
		}
		else
		{
			// If no slot matches the remembered group, for example because that group is not
			// visible, nothing is selected.
			foreach (KeyValuePair<long, BuildingDecorationSlot> pair in _itemDict)
			{
				if (pair.Value.CurGroupInfo != null && pair.Value.CurGroupInfo.internalId == _defaultGroupInfo.internalId )
                {
					pair.Value.OnSlotClick();
					return;
                }
			}
		}
	}

	private void UpdateUI()
	{
		ClearData();
		
		var normalSlot = GenerateSlot(null);
		_itemDict.Add(0, normalSlot);

		List<CastleDisplayGroupInfo> infos = ConfigManager.inst.DB_CastleDisplayGroup.GetInfoList();
		if (infos != null)
		{
			// Groups in use come first, then groups in ascending internalId; bUse.CompareTo(aUse)
			// puts true before false. Example: a used group with id 7 and an unused group with id
			// 3 sort as 7, 3.
			infos.Sort((CastleDisplayGroupInfo a, CastleDisplayGroupInfo b)=> {
				bool aUse = DecorationPayload.Instance.IsDecorationUsed(a.id);
				bool bUse = DecorationPayload.Instance.IsDecorationUsed(b.id);
				if (aUse != bUse)
				{
					return bUse.CompareTo(aUse);
				}

				return a.internalId.CompareTo(b.internalId);
			});
			for (int i = 0; i < infos.Count; i++)
            {
				if (infos[i].IsVisible)
				{
					var slot = GenerateSlot(infos[i]);
					// Keys are the sorted index plus one, so 0 stays free for the default slot.
					// Hidden groups leave gaps, for example keys 0, 1 and 3.
					_itemDict.Add(i + 1, slot);
				}
			}
		}
		Reposition();
		ShowDefaultPickedItem();
	}

	private void ClearData()
	{
		foreach (KeyValuePair<long, BuildingDecorationSlot> pair in _itemDict)
        {
			pair.Value.ClearData();
			// GenerateSlot subscribes every slot it creates, so the handler is removed here before
			// the object goes back to the pool.
			pair.Value.OnGroupItemClick -= OnGroupItemClick;
			var obj = pair.Value.gameObject;
			obj.SetActive(false);
			_itemPool.Release(obj);
		}
		_itemDict.Clear();
		_itemPool.Clear();
		_detailView.ClearData();
	}

	private void Reposition()
	{
		_grid.repositionNow = true;
		_grid.Reposition();
		_scrollView.ResetPosition();
	}

	private BuildingDecorationSlot GenerateSlot(CastleDisplayGroupInfo groupInfo)
    {
		_itemPool.Initialize(_itemPrefab, _itemPrefab.transform.parent.gameObject);
		GameObject go = _itemPool.AddChild(_grid.gameObject);
		go.SetActive(true);
		BuildingDecorationSlot slot = go.GetComponent<BuildingDecorationSlot>();
		slot.SetData(groupInfo);
		slot.OnGroupItemClick += OnGroupItemClick;
		return slot;
	}

	private void OnGroupItemClick(long groupId)
	{
		var groupInfo = ConfigManager.inst.DB_CastleDisplayGroup.Get(groupId);
		_detailView.SetData(groupInfo);
		_defaultGroupInfo = groupInfo;
		if(OnCastleGroupClicked!=null)
        {
			OnCastleGroupClicked(_defaultGroupInfo);
		}
	}

	private void AddEventHandler()
    {
		JobManager.Instance.OnJobUpdated -= OnJobDataUpdate;
		JobManager.Instance.OnJobUpdated += OnJobDataUpdate;
		DBManager.inst.DB_City.onDataUpdate -= OnCityDataUpdate;
		DBManager.inst.DB_City.onDataUpdate += OnCityDataUpdate;
	}

	private void RemoveEventHandler()
    {
		JobManager.Instance.OnJobUpdated -= OnJobDataUpdate;
		DBManager.inst.DB_City.onDataUpdate -= OnCityDataUpdate;
	}

	private void OnJobDataUpdate(long jobId)
	{
		UpdateUI();
	}

	private void OnCityDataUpdate(long uid)
    {
		if (uid == PlayerData.inst.uid)
		{
			UpdateUI();
		}
	}
}
