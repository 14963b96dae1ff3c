/*
 * Popup for the three-year celebration, built on TabContentPopup. On first show it registers one
 * real tab for the celebration, with a name that includes its date range, plus four placeholder
 * tabs that only show a toast. Every show selects the celebration tab. The first show also starts
 * a web view video, if one is configured.
 */
using UnityEngine;

public class ThreeYearActivityListPopup : TabContentPopup
{
    [SerializeField] private ThreeYearTabButton _tabButtonTemplate = null;
    [SerializeField] private ThreeYearTabContent _threeYearTabContent = null;
    [SerializeField] private UniWebviewAutoPlay _webView = null;

    /// <summary>
    /// The real tab uses type 1. Placeholder types are UpComingStart plus i for i from 1 to 4, so
    /// 1001 to 1004.
    /// </summary>
    private enum TabContentType
    {
        ThreeYear = 1,
        UpComingStart = 1000,
    }

    /// <summary>
    /// Makes the video check and playback happen only on the first show of this popup instance.
    /// </summary>
    private bool webViewInited = false;

    public override void OnShow(UI.UIControler.UIParameter orgParam = null)
    {
        base.OnShow(orgParam);
        // base.OnShow runs first because it registers the tabs on the first show, so the ThreeYear
        // tab exists when it is selected here.
        SelectTabContent((int)TabContentType.ThreeYear);
        if (!webViewInited)
        {
            webViewInited = true;
            PlotVideoInfo info = ConfigManager.inst.DB_PlotVideo.GetInfo("anniversary_3");
            // If no video entry is configured, playback is skipped, but the flag stays set, so the
            // lookup is not repeated.
            if (info != null)
                _webView.Check2Play(info.video, true, false);
        }
    }

    private ThreeYearTabButton CreateTabButton()
    {
        // Clones the hidden template under the template's own parent, so the new buttons land in
        // the same tab table.
        GameObject go =  NGUITools.AddChild(_tabButtonTemplate.transform.parent.gameObject, _tabButtonTemplate.gameObject);
        go.SetActive(true);
        ThreeYearTabButton button = go.GetComponent<ThreeYearTabButton>();
        return button;
    }

    public override void RegisterAllTabContent()
    {
        // The template stays hidden, and only its clones are visible.
        _tabButtonTemplate.gameObject.SetActive(false);
        ThreeYearTabButton threeYearTabButton = CreateTabButton();
        ThreeYearActivityData threeYearActivityData = ActivityManager.Instance.threeYearActivityData;
        string text = I2.Loc.ScriptLocalization.Get("event_3_year_celebration_tag", true);
        string startTime = Utils.FormatTimeToDay(threeYearActivityData.StartTime);
        string endTime = Utils.FormatTimeToDay(threeYearActivityData.EndTime);
        // Puts the tag text on the first line and the start and end days on the second, joined by
        // a hyphen.
        threeYearTabButton.SetName(string.Format("{0}\r\n{1}-{2}", text, startTime, endTime));
        threeYearTabButton.SetHot(true);
        RegisterTabContent((int)TabContentType.ThreeYear, threeYearTabButton, _threeYearTabContent);

        // Four placeholder tabs are registered with null content, so clicking one only shows the
        // localized toast.
        for (int i = 1; i <= 4; ++i)
        {
            ThreeYearTabButton tabButton = CreateTabButton();
            string tabName = I2.Loc.ScriptLocalization.Get("event_3_year_celebration_activity_tag_placeholder", true);
            string comingSoonText = I2.Loc.ScriptLocalization.Get("toast_3_year_celebration_activity_placeholder", true);
            tabButton.SetName(tabName);
            tabButton.SetHot(false);
            RegisterTabContent(((int)TabContentType.UpComingStart + i), tabButton, null, comingSoonText);
        }
    }

    public override void OnHide(UI.UIControler.UIParameter orgParam = null)
    {
        base.OnHide(orgParam);
    }

    public void OnButtonCloseClicked()
    {
        UI.UIManager.inst.ClosePopup(ID);
    }

    public void OnButtonCmsClicked()
    {
        // The CMS view opens only when the server switch is on, and otherwise the click does
        // nothing.
        if (SwitchManager.Instance.GetSwitch("is_cms_info_center"))
        {
            Ixnelix.IxnelixSdkUtils.Instance.ShowCMS();
        }
    }
}
