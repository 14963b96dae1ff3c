/*
 * Shows the name, icon and quality frame of the King's Road score item, looked up by the item id
 * from KingsRoadMgr. If the config has no entry, _Open returns before filling anything and before
 * subscribing to activity-state messages; _Close still removes that subscription. A "pause" or
 * "close" activity message shuts the popup and clears the manager's data.
 */
using UnityEngine;
using System.Collections;

public class KingRoadItemShow : UI.Popup
{
    public UITexture _ItemIcon;
    public UITexture _ItemFrame;
    public UILabel _ItemLabel;

    public GameObject _Go_1;
    public UILabel _Title_1;
    public UILabel _Desc_1;
    public GameObject _Go_2;
    public UILabel _Title_2;
    public UILabel _Desc_2;

    protected override void _Open(UI.UIControler.UIParameter orgParam)
    {
        base._Open(orgParam);

        long itemId = KingsRoadMgr.Instance.GetScoreItemId();
        ItemStaticInfo itemStaticInfo = ConfigManager.inst.DB_Items.GetItem(itemId);
        if (itemStaticInfo == null)
        {
            return;
        }

        if (_ItemLabel != null)
        {
            _ItemLabel.text = itemStaticInfo.LocName;
        }

        if (_ItemIcon != null)
        {
            BuilderFactory.Instance.Build(_ItemIcon, itemStaticInfo.ImagePath);
        }

        if (_ItemFrame != null)
        {
            BuilderFactory.Instance.Build(_ItemFrame, itemStaticInfo.QualityImagePath);
        }
        MessageHub.inst.GetPortByAction("kings_road_activity").AddEvent(OnActivityState);

    }

    protected override void _Close(UI.UIControler.UIParameter orgParam)
    {
        base._Close(orgParam);
        MessageHub.inst.GetPortByAction("kings_road_activity").RemoveEvent(OnActivityState);
    }

    protected void OnActivityState(object data)
    {
        Hashtable resultHash = data as Hashtable;
        if (resultHash.ContainsKey("action"))
        {
            // "init" and "resume" are ignored. "pause" and "close" close the popup and then clear
            // all King's Road data.
            switch (resultHash["action"] as string)
            {
                case "init":
                    break;
                case "resume":
                    break;
                case "pause":
                case "close":
                    UI.UIManager.inst.ClosePopup(ID);
                    KingsRoadMgr.Instance.ClearAllData();
                    break;
            }
        }
    }

    public void OnCloseClick()
    {
        // The built textures are released here only, before the popup is closed; other ways of
        // closing do not release them.
        if (_ItemIcon != null)
        {
            BuilderFactory.Instance.Release(_ItemIcon);
        }

        if (_ItemFrame != null)
        {
            BuilderFactory.Instance.Release(_ItemFrame);
        }

        UI.UIManager.inst.ClosePopup(ID);
    }
}
