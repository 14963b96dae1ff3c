/*
 * Shows the alliance 1v1 coin shop, with the player's coin balance and one component per
 * configured shop entry, and can scroll to a focused item. OnShow clones a component per entry,
 * subscribes to alliance data changes and the coin update message, and fills every entry. OnHide
 * destroys the clones and unsubscribes. A data change for the player's own alliance refreshes
 * every entry, while a coin message refreshes only the balance. The get-more button leaves for the
 * map at the high monster.
 */
using System.Collections.Generic;
using UI;
using UnityEngine;

public class Alliance1v1ShopDialog : Dialog
{
    public class Parameter : Dialog.DialogParameter
    {
        public long FocusItemID;
    }

    public UILabel LabelDesc;
    public UILabel LabelCoin;
    public UIButton ButtonGetMore;
    public Alliance1v1ShopComponent PrefabComponent;
    public UIGrid Grid;
    public UIScrollView ScrollView;

    private long _focusItemID;
    private List<Alliance1v1ShopComponent> componentList = new List<Alliance1v1ShopComponent>();

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);

        Parameter parameter = orgParam as Parameter;
        // A null parameter, as the shop HUD passes, leaves _focusItemID unchanged.
        if (parameter != null)
        {
            _focusItemID = parameter.FocusItemID;
        }

        LabelDesc.text = Utils.XLAT("marketplace_alliance_fight_description",
            "0", Utils.XLAT("marketplace_alliance_fight_coin"),
            "1", Utils.XLAT("monster_demon_invade_3_name"),
            "2", Utils.XLAT("marketplace_alliance_fight_coin"));

        List<Alliance1v1ShopInfo> infoList = ConfigManager.inst.DB_Alliance1v1Shop.GetInfoList();
        for (int i = 0; i < infoList.Count; i++)
        {
            Alliance1v1ShopInfo info = infoList[i];
            // The prefab is switched on while cloning so the clones start active, then hidden
            // again after the loop.
            PrefabComponent.gameObject.SetActive(true);
            Alliance1v1ShopComponent component = Instantiate(PrefabComponent.gameObject).GetComponent<Alliance1v1ShopComponent>();

            // Local position and scale are reset after parenting, so each clone sits at the grid
            // origin until Reposition lays them out.
            component.transform.SetParent(Grid.transform);
            component.transform.localPosition = Vector3.zero;
            component.transform.localScale = Vector3.one;
            component.Init(info);
            componentList.Add(component);
        }
        Grid.Reposition();
        PrefabComponent.gameObject.SetActive(false);

        DB.DBManager.inst.DB_Alliance.onDataChanged += OnAllianceDataChanged;
        MessageHub.inst.GetPortByAction("update_ava_coin").AddEvent(OnCoinUpdate);

        UIEventListener.Get(ButtonGetMore.gameObject).onClick = OnGetMoreClick;

        // Scrolls to a row only when a focus item id above zero was given.
        SetData(_focusItemID > 0);
    }

    public override void OnHide(UIControler.UIParameter orgParam = null)
    {
        base.OnHide(orgParam);
        for (int i = 0; i < componentList.Count; i++)
        {
            Destroy(componentList[i].gameObject);
        }
        componentList.Clear();

        DB.DBManager.inst.DB_Alliance.onDataChanged -= OnAllianceDataChanged;
        MessageHub.inst.GetPortByAction("update_ava_coin").RemoveEvent(OnCoinUpdate);

        UIEventListener.Get(ButtonGetMore.gameObject).onClick = null;
    }

    private void SetData(bool focus)
    {
        // Without alliance data nothing is filled, and the balance and entries stay as they were.
        if (PlayerData.inst.allianceData == null)
        {
            return;
        }
        long coin = PlayerData.inst.allianceData.avaCoin;
        LabelCoin.text = coin.ToString();

        Transform focusTransform = null;
        for (int i = 0; i < componentList.Count; i++)
        {
            Alliance1v1ShopComponent component = componentList[i];
            component.SetData();
            // If several entries share the focus id, the last one wins; with no match the
            // transform stays null.
            if (component.ShopInfo.ItemID == _focusItemID)
            {
                focusTransform = component.transform;
            }
        }

        if (focus)
        {
            Utils.FocusOnChild(ScrollView, focusTransform);
        }
    }

    private void OnAllianceDataChanged(long allianceID)
    {
        // Changes for other alliances are ignored.
        if (PlayerData.inst.allianceId == allianceID)
        {
            SetData(false);
        }
    }

    private void OnCoinUpdate(object data)
    {
        long coin = PlayerData.inst.allianceData.avaCoin;
        LabelCoin.text = coin.ToString();
    }

    private void OnGetMoreClick(GameObject go)
    {
        UIManager.inst.CloseDlg();
        Coordinate point = Alliance1v1MapManager.Instance.CurrentHighMonsterCoord;
        PVPSystem.Instance.Map.GotoLocation(point);

        Alliance1v1MonsterInfo info = Alliance1v1MapManager.Instance.HighMonsterInfo;
        // The highlight size comes from the monster info, cast to int.
        PVPSystem.Instance.Map.ShowHighlight(point, (int)info.size);
    }
}
;
