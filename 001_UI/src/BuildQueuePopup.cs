using UI;

/// <summary>
/// Offers more time on the hired build queue: shows the time the build needs and the time the
/// queue has left; hiring sends the request and closes.
/// </summary>
public class BuildQueuePopup : Popup
{
    public class Parameter : PopupParameter
    {
        public bool showLimit;
        public string needTimeString;
        public string remainTimeString;
        public int buyCount = 1;
    }

    public UILabel needTimeLabel;
    public UILabel remainTimeLabel;
    public UILabel buyCountLabel;
    public UIButton hireButton;
    public UIButton closeButton;

    Parameter _param;

    public override void OnCreate(UIParameter orgParam = null)
    {
        base.OnCreate(orgParam);
        EventDelegate.Add(hireButton.onClick, OnHireClick);
        EventDelegate.Add(closeButton.onClick, OnClickCloseBtn);
    }

    public override void OnShow(UIParameter orgParam = null)
    {
        base.OnShow(orgParam);
        _param = orgParam as Parameter ?? new Parameter();
        needTimeLabel.gameObject.SetActive(_param.showLimit);
        needTimeLabel.text = _param.needTimeString;
        remainTimeLabel.text = _param.remainTimeString;
        buyCountLabel.text = "x" + _param.buyCount;
    }

    public void OnHireClick()
    {
        UIManager.inst.ClosePopup(ID);
        BuildQueueManager.Instance.HireQueue(null);
    }
}
