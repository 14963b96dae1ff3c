using DB;
using UI;

/// <summary>
/// One rally of the alliance (data_id: the rally id): who leads it and where it goes.
/// </summary>
public class AllianceRallyDetailPopUp : Dialog
{
    public class Parameter : DialogParameter
    {
        public long data_id;
    }

    public UILabel target;

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        Parameter param = orgParam as Parameter;
        RallyData rally = param == null ? null : DBManager.inst.DB_Rally.Get(param.data_id);
        target.text = rally == null ? string.Empty : string.Format("K:{0} X:{1} Y:{2}", rally.location.K, rally.location.X, rally.location.Y);
    }
}
