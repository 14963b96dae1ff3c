/*
 * One row in a defender list: shows the defender's index, name and troop count, and offers buttons
 * to open the swap popup or that defender's history popup. SetData must run first, since both
 * button handlers read the stored user data.
 */
using UnityEngine;

public class DemonInvasionDefenderItem : MonoBehaviour
{
    [SerializeField]
    private UILabel _labelIndex;

    [SerializeField]
    private UILabel _labelName;

    [SerializeField]
    private UILabel _labelTroopCount;

    [SerializeField]
    private UIButton _buttonSwap;

    private DB.UserData _userData;

    [SerializeField]
    private float _foldingTime = 1f;

    public void SetData(int index, DB.UserData userData, long troopCount)
    {
        _userData = userData;
        _labelIndex.text = index.ToString();

        _labelTroopCount.text = I2.Loc.ScriptLocalization.Get("march_demon_invade_fortress_troops_num") + ":" + troopCount;

        // The swap button shows only on other players' rows and only when Utils.IsR4Member()
        // returns true, so your own row never gets it.
        bool isActive = userData.uid != PlayerData.inst.uid && Utils.IsR4Member();
        _buttonSwap.gameObject.SetActive(isActive);

        _labelName.text = userData.userName;
    }

    public void OnButtonSwapClicked()
    {
        DemonInvasionSwapDefenderPopup.Parameter param = new DemonInvasionSwapDefenderPopup.Parameter();
        param.UserId = _userData.uid;
        UI.UIManager.inst.OpenPopup("Activity/DemonInvasionSwapDefenderPopup", param);
    }

    public void OnButtonHistoryClicked()
    {
        var activityDataData = ActivityManager.Instance.alliancePveData;
        // Without alliance PVE data there is no group id to pass, so the history popup is not
        // opened.
        if(activityDataData != null)
        {
            DemonInvasionPlayerHistoryPopup.Parameter parameter = new DemonInvasionPlayerHistoryPopup.Parameter();
            parameter.UserId = _userData.uid;
            parameter.GroupId = activityDataData.InvadeGroupID;
            UI.UIManager.inst.OpenPopup("Activity/DemonInvasionPlayerHistoryPopup", parameter);
        }
    }
}
