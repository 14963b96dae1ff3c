using UI;
using UnityEngine;

/// <summary>
/// The visit of an event NPC on the kingdom map (the tile at coordinate; its resource_id names its festival_visit
/// row): what a visit costs and gives. The gold box event's NPC shows its spirit cost, visits left and reward list
/// (FestivalVisitGoldBoxView).
/// </summary>
public class FestivalVisitDlg : Dialog
{
    public class Parameter : DialogParameter
    {
        public Coordinate coordinate;
    }

    public UITexture itemIcon;
    public GameObject spiritObj;
    public GameObject oldRewardObj;
    public UIScrollView scrollView;
    public UIGrid rewardGrid;
    public PrefabPool rewardPrefabPool;
    public UILabel leftCount;
    public UILabel itemCost;
    public UILabel changeGetLabel;
    public UIButton attackBt;

    public override void OnOpen(UIControler.UIParameter orgParam = null)
    {
        base.OnOpen(orgParam);
        Parameter param = orgParam as Parameter;
        TileData tile = param != null ? PVPMapData.MapData.GetReferenceAt(param.coordinate) : null;
        FestivalVisitInfo visitInfo = tile != null ? ConfigManager.inst.DB_FestivalVisit.GetData(tile.ResourceId) : null;
        if (visitInfo != null)
        {
            new FestivalVisitGoldBoxView().SetVisitGoldBoxView(this, visitInfo);
        }
    }
}
