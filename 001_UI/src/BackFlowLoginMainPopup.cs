using UI;

/// <summary>
/// Welcome-back popup. It pages through the reward, package and buff pages, and pauses tutorials
/// while open.
/// </summary>
public class BackFlowLoginMainPopup : Popup
{
    public BackFlowLoginMainView mainView;
    private BackFlowData _backFlowData;
    private int _curIndex = 0;

    public override void OnOpen(UIParameter orgParam = null)
    {
        base.OnOpen(orgParam);
        // Any change to package data rebuilds the view, so bought or expired packages drop off the
        // list.
        IAPStorePackagePayload.Instance.OnPackageDataChanged += OnPackageDataChanged;
        TutorialManager.Instance.Pause();
        NGUITools.SetActive(gameObject, true);
        RefreshView();
    }

    public override void OnClose(UIParameter orgParam)
    {
        mainView.Dispose(OnKingdomBuffFinished);
        TutorialManager.Instance.Resume();
        IAPStorePackagePayload.Instance.OnPackageDataChanged -= OnPackageDataChanged;
        base.OnClose(orgParam);
    }

    void RefreshView()
    {
        _backFlowData = BackFlowManager.Instance.BackFlowData;
        // The data is re-read through the BackFlowData getter, which rebuilds the buff and package
        // lists each time; a page that dropped off (buffs expired, packages bought) moves the index
        // back to the last page left.
        _curIndex = System.Math.Max(0, System.Math.Min(_curIndex, mainView.GetMaxBackFlowData(_backFlowData) - 1));
        mainView.SetData(_curIndex, _backFlowData, OnKingdomBuffFinished);
    }

    void OnKingdomBuffFinished()
    {
        RefreshView();
    }

    void OnPackageDataChanged()
    {
        RefreshView();
    }

    public void OnClickLeftBtn()
    {
        // The index is not clamped here; the view hides the arrows at the first and last page.
        _curIndex--;
        mainView.SetData(_curIndex, _backFlowData, OnKingdomBuffFinished);
    }

    public void OnClickRightBtn()
    {
        _curIndex++;
        mainView.SetData(_curIndex, _backFlowData, OnKingdomBuffFinished);
    }
}
