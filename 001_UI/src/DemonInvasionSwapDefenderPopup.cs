/*
 * Popup where the player picks one of five fortresses for another user to defend. Opening stores
 * the target user and hides the item template; showing builds the fortress items once, each with
 * its player count, greying out any the user is already in and marking it. Picking an item
 * deselects the previous one, and confirm sends "invasion:requestDefense" for that user and
 * fortress. A successful reply only sets a flag; Update closes the popup and shows a toast on the
 * next frame.
 */
using System.Collections;
using System.Collections.Generic;
using UI;
using UnityEngine;

public class DemonInvasionSwapDefenderPopup : Popup
{
    public class Parameter : Popup.PopupParameter
    {
        public long UserId;
    }

    [SerializeField]
    DemonInvasionFortressItem _fortressItem;

    [SerializeField]
    UIGrid _grid;

    [SerializeField]
    private UILabel _labelTip;

    [SerializeField]
    private Transform _rootCurrentDefend;

    private Parameter _parameter;

    List<DemonInvasionFortressItem> _allFortressItem = new List<DemonInvasionFortressItem>();

    private DemonInvasionFortressItem _currentFortressItem;

    private DB.UserData _userData;

    private bool _requestResponsed = false;

    public override void OnOpen(UIControler.UIParameter orgParam = null)
    {
        base.OnOpen(orgParam);

        _parameter = orgParam as Parameter;
        _userData = DB.DBManager.inst.DB_User.Get(_parameter.UserId);

        _fortressItem.gameObject.SetActive(false);
    }

    public override void OnShow(UIControler.UIParameter orgParam = null)
    {
        base.OnShow(null);

        UpdateUI();
    }

    public override void OnClose(UIControler.UIParameter orgParam = null)
    {
        base.OnClose(orgParam);
    }

    void UpdateUI()
    {
        if(_userData != null)
        {
            _labelTip.text = I2.Loc.ScriptLocalization.GetWithPara("march_demon_invade_fortress_garrison_selection", new Dictionary<string, string>()
            {
                {"0", _userData.userName }
            });
        }

        DemonInvasionFortressItem currentDefend = null;
        // Items are built only on the first show, so later OnShow calls reuse them and just redo
        // layout and the marker.
        if (_allFortressItem.Count <= 0)
        {
            _currentFortressItem = null;
            // Fortress ids run from 1 to 5 and are what confirm sends as castleId.
            for (long i = 1; i <= 5; i++)
            {
                bool userInFortress = DemonInvasionManager.Instance.IsUserInFortress(_parameter.UserId, (int)i);

                var go = MonoBehaviour.Instantiate(_fortressItem.gameObject);
                go.transform.SetParent(_grid.transform);
                go.transform.localScale = Vector3.one;
                go.transform.localPosition = Vector3.zero;
                go.SetActive(true);

                var item = go.GetComponent<DemonInvasionFortressItem>();
                int accountNumInFortress = DemonInvasionManager.Instance.GetUserAccountInFortress((int)i);
                item.SetData((int)i, accountNumInFortress);
                // Deselecting here raises no OnSelected, so nothing is chosen until the user
                // clicks.
                item.SetSelected(false);
                item.SetSelectable(!userInFortress);
                if(userInFortress)
                {
                    currentDefend = item;
                }
                item.OnSelected += OnFortressItemSelected;

                _allFortressItem.Add(item);
            }
        }

        // Layout runs before positions are read so the marker lines up with the item's final spot.
        _grid.Reposition();
        
        if(currentDefend)
        {
            // Only x follows the item; the marker keeps its own height and depth.
            var temp = _rootCurrentDefend.position;
            temp.x = currentDefend.transform.position.x;
            _rootCurrentDefend.position = temp;

            _rootCurrentDefend.gameObject.SetActive(true);
        }
        else
        {
            _rootCurrentDefend.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 城防item被点击
    /// </summary>
    /// <param name="fortressItem"></param>
    private void OnFortressItemSelected(DemonInvasionFortressItem fortressItem)
    {
        // Clicking the chosen item again does nothing.
        if (_currentFortressItem == fortressItem)
        {
            return;
        }

        if (_currentFortressItem != null)
        {
            // SetSelected(false) raises no callback, so this handler isn't re-entered.
            _currentFortressItem.SetSelected(false);
        }
        _currentFortressItem = fortressItem;
    }

    /// <summary>
    /// 点击确认换防
    /// </summary>
    public void OnButtonConfirmClicked()
    {
        // Nothing is sent without a selection; a toast asks for one.
        if(_currentFortressItem == null)
        {
            UIManager.inst.toast.Show(I2.Loc.ScriptLocalization.Get("toast_demon_invade_garrison_not_select"), null);
            return;
        }

        var param = new Hashtable()
        {
            { "partnerIds", new ArrayList(){ _parameter.UserId} },
            { "castleId", _currentFortressItem.FortressId}
        };

        RequestManager.inst.SendRequest("invasion:requestDefense", param, (bool result, object data) =>
        {
            if(result)
            {
                _requestResponsed = true;
            }
        });
    }

    private void Update()
    {
        if(_requestResponsed)
        {
            // Reset first so the close and toast run once per reply.
            _requestResponsed = false;

            UIManager.inst.ClosePopup(ID);
            UIManager.inst.toast.Show(I2.Loc.ScriptLocalization.Get("toast_demon_invade_garrison_change_request_success"), null);
        }
    }

    public void OnButtonCloseClicked()
    {
        UI.UIManager.inst.ClosePopup(ID);
    }
}
