using UI;
using UnityEngine;

/// <summary>
/// The map's quick search ("QuickSearchPopup"), opened on an event monster group (focusGroupId):
/// it names the group the player is sent to look for on the map.
/// </summary>
public class QuickSearchPopup : Popup
{
    public class Parameter : PopupParameter
    {
        public long focusGroupId;
    }

    [SerializeField]
    private UILabel _labelGroup;

    public long FocusGroupId { get; private set; }

    public override void OnOpen(UIControler.UIParameter orgParam = null)
    {
        base.OnOpen(orgParam);
        Parameter param = orgParam as Parameter;
        FocusGroupId = param != null ? param.focusGroupId : 0;
        EventMonsterGroupInfo group = ConfigManager.inst.DB_EventMonsterGroup.GetData(FocusGroupId);
        _labelGroup.text = group != null ? Utils.XLAT(group.title) : string.Empty;
    }

    public void OnCloseClick()
    {
        UIManager.inst.ClosePopup(ID);
    }
}
