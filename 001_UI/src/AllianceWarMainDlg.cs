using UI;
using UnityEngine;

/// <summary>
/// The alliance war dialog ("Alliance/AllianceWarDlg"): the war's fight window and, for a war in
/// steps, the timeline of its steps.
/// </summary>
public class AllianceWarMainDlg : Dialog
{
    public class Parameter : DialogParameter
    {
        public AllianceWarActivityData allianceWarData;
    }

    [SerializeField]
    private UILabel _labelTime;
    [SerializeField]
    private AllianceWarTimelineItem _timeline;

    private AllianceWarActivityData _data;

    public override void OnOpen(UIParameter orgParam = null)
    {
        base.OnOpen(orgParam);
        Parameter param = orgParam as Parameter;
        _data = param.allianceWarData;
        _labelTime.text = string.Format("{0} - {1}", Utils.FormatTimeToUTCTime(_data.FightStartTime), Utils.FormatTimeToUTCTime(_data.FightEndTime));
        _timeline.gameObject.SetActive(_data.IsDevicedToMultiSteps);
        if (_data.IsDevicedToMultiSteps)
        {
            _timeline.SetData(_data.AllStepData);
        }
    }

    public void OnCloseClick()
    {
        UIManager.inst.CloseDlg();
    }
}
