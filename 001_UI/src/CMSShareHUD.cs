/*
 * Shows a share badge inside a SimpleContainer and opens the CMS screen when tapped. Init
 * subscribes to the CMSManager share events and sets the initial visibility from the share flags,
 * and Dispose unsubscribes, so the container must call the two in pairs. Updates are applied only
 * while the "is_cms_share" switch is on.
 */
using UnityEngine;

public class CMSShareHUD : MonoBehaviour, SimpleContainer.IElement
{
    [SerializeField] private GameObject _goRoot;
    [SerializeField] private UISprite _spriteIcon;
    [SerializeField] private GameObject _goNotify;

    public GameObject Go { get { return this.gameObject; } }

    public void Init()
    {
        CMSManager.Instance.OnCMSShare += OnCMSRecived;
        CMSManager.Instance.OnShareNotify += OnNotifyShare;
        // The initial state is not checked against "is_cms_share"; only the later updates and the
        // click are gated by that switch.
        ShowHUD(CMSManager.Instance.NotifyShare || CMSManager.Instance.NotifyPushShare);
    }

    public void Dispose()
    {
        CMSManager.Instance.OnCMSShare -= OnCMSRecived;
        CMSManager.Instance.OnShareNotify -= OnNotifyShare;
    }

    /// <summary>
    /// Reports whether the root is active in the scene hierarchy, so it is false when a parent is
    /// inactive even if ShowHUD(true) ran.
    /// </summary>
    public bool Visible { get { return _goRoot.activeInHierarchy; } }

    void OnCMSRecived()
    {
        if (SwitchManager.Instance.GetSwitch("is_cms_share"))
        {
            ShowHUD(true);
        }
    }

    void OnNotifyShare()
    {
        if (SwitchManager.Instance.GetSwitch("is_cms_share"))
        {
            // Unlike OnCMSRecived, which always shows the badge, this follows NotifyShare and can
            // hide it again.
            ShowHUD(CMSManager.Instance.NotifyShare);
        }
    }

    #region Button Event

    public void OnButtonClick()
    {
        if (SwitchManager.Instance.GetSwitch("is_cms_share"))
        {
            Ixnelix.IxnelixSdkUtils.Instance.ShowCMS();
            CMSManager.Instance.SendShareBI();
        }
    }

    #endregion

    #region Functions

    private void ShowHUD(bool state)
    {
        Utils.SetActive(_goRoot, state);
    }

    #endregion
}
