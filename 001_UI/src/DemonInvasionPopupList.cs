/*
 * Fortress picker with a troop list for the demon invasion view. DemonInvasionFortressComponent
 * highlights one fortress at a time through the static Current and reports its id through a
 * callback. DemonInvasionPopupList must be set up with Initialized, which clones one fortress
 * entry per id from 1 to MAX_FORTRESS_COUNT, before Show selects the first one. Each selection
 * requests that fortress's data for the local player, decodes the reply into troop details and
 * rebuilds the pooled troop rows with a total in the subtitle; Dispose clears Current and the
 * pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DemonInvasionFortressComponent : MonoBehaviour
{
    /// <summary>
    /// Shared by every instance, so selecting one entry unhighlights whichever was chosen before,
    /// even across lists, until Dispose resets it.
    /// </summary>
    public static DemonInvasionFortressComponent Current;

    [SerializeField]
    private GameObject _goSelect;

    [SerializeField]
    private UILabel _labelID;

    private System.Action<int> _callbackSelect;

    public int FortressID { private set; get; }

    public void SetData(int fortressID, System.Action<int> callbackSelect)
    {
        FortressID = fortressID;
        _callbackSelect = callbackSelect;

        _labelID.text = FortressID.ToString();
        
        _goSelect.SetActive(false);
    }

    public void Select()
    {
        if (Current != null)
        {
            Current._goSelect.SetActive(false);
        }
        if (Current != this)
        {
            Current = this;
        }
        _goSelect.SetActive(true);

        if (_callbackSelect != null)
        {
            _callbackSelect(FortressID);
        }
    }

    public void OnClicked()
    {
        Select();
    }
}

public class DemonInvasionPopupList : MonoBehaviour
{
    [SerializeField]
    private UILabel _labelSubTitle;

    [SerializeField]
    private DemonInvasionTroopComponent _prefabTroop;

    [SerializeField]
    private UIScrollView _scrollViewTroop;
    [SerializeField]
    private UIGrid _gridTroop;

    [SerializeField]
    private DemonInvasionFortressComponent _prefabFortress;

    [SerializeField]
    private UIGrid _gridFortress;

    [SerializeField]
    private GameObject _goEmpty;

    System.Action _closeCallback;

    [SerializeField]
    private int MAX_FORTRESS_COUNT = 5;

    GameObjectPool _poolTroop = new GameObjectPool();
    List<DemonInvasionTroopComponent> _troopList = new List<DemonInvasionTroopComponent>();
    List<DemonInvasionFortressComponent> _fortressList = new List<DemonInvasionFortressComponent>();
    List<DemonCastleDetailData> _troopDataList = new List<DemonCastleDetailData>(); 

    public void Initialized(System.Action closeCallback)
    {
        _labelSubTitle.text = string.Empty;

        // The troop template stays hidden; rows taken from the pool are switched on in
        // UpdateTroop.
        _prefabTroop.gameObject.SetActive(false);
        _poolTroop.Initialize(_prefabTroop.gameObject, _gridTroop.gameObject);

        for(int i = 1; i <= MAX_FORTRESS_COUNT; ++i)
        {
            var comp = GameObject.Instantiate(_prefabFortress.gameObject).GetComponent<DemonInvasionFortressComponent>();
            comp.transform.SetParent(_gridFortress.transform);
            comp.transform.localPosition = Vector3.zero;
            comp.transform.localScale = Vector3.one;
            comp.SetData(i, OnFortressSelect);
            _fortressList.Add(comp);
        }

        // Hidden only after the loop, because Instantiate copies the prefab's active state and the
        // clones must stay visible.
        _prefabFortress.gameObject.SetActive(false);
        _gridFortress.Reposition();

        _closeCallback = closeCallback;        
    }

    public void Dispose()
    {
        DemonInvasionFortressComponent.Current = null;

        _poolTroop.Clear();
    }

    public void Show()
    {
        if (_fortressList.Count > 0)
        {
            _fortressList[0].Select();
        }
    }

    public void Hide()
    {

    }

    public void OnClose()
    {
        if (_closeCallback != null)
        {
            _closeCallback();
        }
    }

    void OnFortressSelect(int fortressID)
    {
        // The subtitle stays empty until a successful reply for this fortress arrives.
        _labelSubTitle.text = string.Empty;

        Hashtable postData = new Hashtable();
        postData.Add("uid", PlayerData.inst.uid);
        postData.Add("castle_id", fortressID);
        DemonInvasionManager.Instance.SendGetFortressDataRequest(postData, (bool ret, object data) =>
        {
            // On failure the previous troop data and rows stay as they were.
            if (!ret)
            {
                return;
            }

            // Unity's equality reports a destroyed component as null, so a reply arriving after
            // the list was destroyed is dropped.
            if (this == null)
            {
                return;
            }

            _troopDataList.Clear();

            // Non-list replies and non-table entries are skipped, so a bad reply ends with the
            // empty marker.
            ArrayList castleList = data as ArrayList;
            if (castleList != null)
            {
                foreach (var fortress in castleList)
                {
                    Hashtable castle = fortress as Hashtable;
                    if (castle != null)
                    {
                        DemonCastleDetailData detailData = new DemonCastleDetailData();
                        detailData.Decode(castle);
                        _troopDataList.Add(detailData);
                    }
                }
            }

            UpdateTroop(fortressID);
        });
    }

    void UpdateTroop(int fortressID)
    {
        long totalCount = 0;
        // Totals troop counts over all entries, e.g. 300 and 450 give 750 in the subtitle.
        for (int i = 0; i < _troopDataList.Count; ++i)
        {
            var data = _troopDataList[i];
            totalCount += data.TroopCount;
        }
        _labelSubTitle.text = Utils.XLAT("march_demon_invade_fortress_troops", "0", fortressID.ToString(), "1", totalCount.ToString());

        // Every row goes back to the pool before rebuilding, so rows never pile up across
        // selections.
        for (int i = 0; i < _troopList.Count; ++i)
        {
            _poolTroop.Release(_troopList[i].gameObject);
        }
        _troopList.Clear();

        if (_troopDataList.Count > 0)
        {
            for (int i = 0; i < _troopDataList.Count; ++i)
            {
                var data = _troopDataList[i];
                var comp = _poolTroop.AddChild(_gridTroop.gameObject).GetComponent<DemonInvasionTroopComponent>();
                comp.gameObject.SetActive(true);
                // The index is zero-based here; the row adds one for display.
                comp.SetData(i, data);
                _troopList.Add(comp);
            }

            _gridTroop.Reposition();
            _scrollViewTroop.ResetPosition();

            _goEmpty.SetActive(false);
        }
        else
        {
            _goEmpty.SetActive(true);
        }
    }
}
