using UI;

/// <summary>A march's troops (its march row's "troops"): how many, in the march's detail panel.</summary>
public class MarchDetailPopUp : Popup
{
    public class Parameter : PopupParameter
    {
        public long marchId;
    }

    public UILabel troopCount;

    public long MarchId { get; private set; }

    public override void OnOpen(UIControler.UIParameter orgParam)
    {
        base.OnOpen(orgParam);
        Parameter param = orgParam as Parameter;
        MarchId = param == null ? 0 : param.marchId;
        DB.MarchData march = DB.DBManager.inst.DB_March.Get(MarchId);
        troopCount.text = march == null ? "0" : Utils.FormatThousands(march.troopsInfo.totalCount.ToString());
    }
}
