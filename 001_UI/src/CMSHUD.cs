/*
 * Drives the information-center HUD button: its root is shown only while the "is_cms_info_center"
 * switch is on, a red point flags pending news or share content, and a gift sprite replaces the
 * info sprite while a gift notice is pending. OnEnable reads the current CMSManager flags and then
 * subscribes to its events; OnDisable removes the same handlers, so a disabled HUD receives no
 * callbacks. The handlers only toggle objects, reading flags back from the manager singleton.
 */
using UnityEngine;

public class CMSHUD : MonoBehaviour
{
    [SerializeField] private GameObject _root;
    [SerializeField] private UISprite _spriteGift;
    [SerializeField] private UISprite _spriteInfo;
    [SerializeField] private GameObject _redPoint;

    void OnEnable()
    {
        bool isOpen = SwitchManager.Instance.GetSwitch("is_cms_info_center");

        Utils.SetActive(_root, isOpen);

        Utils.SetActive(_redPoint, CMSManager.Instance.NotifyNews || CMSManager.Instance.NotifyShare || CMSManager.Instance.NotifyPushNews || CMSManager.Instance.NotifyPushShare);

        ShowGift(CMSManager.Instance.NotifyGift);

        CMSManager.Instance.OnCMS += OnCMSRecived;
        CMSManager.Instance.OnCMSShare += OnCMSShareRecived;
        CMSManager.Instance.OnNewsNotify += OnNotifyReceived;
        CMSManager.Instance.OnShareNotify += OnNotifyReceived;
        CMSManager.Instance.OnGiftNotify += OnGift;
    }

    void OnDisable()
    {
        CMSManager.Instance.OnCMS -= OnCMSRecived;
        CMSManager.Instance.OnCMSShare -= OnCMSShareRecived;
        CMSManager.Instance.OnNewsNotify -= OnNotifyReceived;
        CMSManager.Instance.OnShareNotify -= OnNotifyReceived;
        CMSManager.Instance.OnGiftNotify -= OnGift;
    }

    #region Button Events

    public void OnButtonClick()
    {
        // A click does nothing while the switch is off; otherwise the red point is cleared and the
        // CMS screen opens before the entry BI event is reported.
        if (!SwitchManager.Instance.GetSwitch("is_cms_info_center")) return;

        Utils.SetActive(_redPoint, false);

        Ixnelix.IxnelixSdkUtils.Instance.ShowCMS();

        if (CMSManager.Instance.NotifyGift)
        {
            CMSManager.Instance.SendEntryBI(CMSManager.CMSEntryType.Bubble);
        }
        else
        {
            CMSManager.Instance.SendEntryBI(CMSManager.CMSEntryType.Gift);
        }
    }

    #endregion

    #region Functions

    public void OnCMSRecived()
    {
        Utils.SetActive(_redPoint, true);
    }

    public void OnCMSShareRecived()
    {
        Utils.SetActive(_redPoint, true);
    }

    private void OnNotifyReceived()
    {
        // Unlike OnEnable, this recomputes the red point from the news and share flags alone, so
        // the push flags are not considered here.
        Utils.SetActive(_redPoint, CMSManager.Instance.NotifyNews || CMSManager.Instance.NotifyShare);
    }

    private void OnGift()
    {
        ShowGift(CMSManager.Instance.NotifyGift);
    }

    /// <summary>
    /// The gift and info sprites are mutually exclusive; if either reference is unassigned in the
    /// inspector, neither one is touched.
    /// </summary>
    private void ShowGift(bool state)
    {
        if (_spriteGift == null || _spriteInfo == null)
        {
            return;
        }

        Utils.SetActive(_spriteGift.gameObject, state);
        Utils.SetActive(_spriteInfo.gameObject, !state);
    }

    #endregion
}
