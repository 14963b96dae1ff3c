using UnityEngine;

/// <summary>
/// A row of the activity center: the event's icon, name and state; a tap opens the event.
/// </summary>
public class CalendarActivityItem : MonoBehaviour
{
    public UITexture icon;
    public UILabel nameLabel;
    public UILabel stateLabel;
    public GameObject redPoint;

    private ActivityBaseUIData _data;

    public ActivityBaseUIData Data { get { return _data; } }

    public void SetData(ActivityBaseUIData data)
    {
        _data = data;
        BuilderFactory.Instance.HandyBuild(icon, data.IconPath);
        nameLabel.text = data.ActivityName;
        stateLabel.text = data.ActivityState;
        NGUITools.SetActive(redPoint, data.HadRedPoint());
    }

    void OnClick()
    {
        if (_data != null)
            _data.DisplayActivityDetail();
    }
}
