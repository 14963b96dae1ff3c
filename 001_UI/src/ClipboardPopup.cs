/*
 * Shows a chat text with a copy action and, when allowed, a report action; either action closes
 * the popup. OnShow stores the Parameter, and both click handlers read from it.
 */
using System.Collections;
using UI;
using UnityEngine;

/// <summary>
/// What a touch on a chat text offers ("ClipboardPopup"): the text, a copy button, and a report
/// button ("chat:report") when the message can be reported.
/// </summary>
public class ClipboardPopup : Popup
{
    public class Parameter : PopupParameter
    {
        public long uid;
        public string str;
        public bool reportAble;
        public string sourceText;
        public string machineTargetText;
        public string targetLanguage;
        public string sourceLanguage;
    }

    [SerializeField]
    private UILabel _text;
    [SerializeField]
    private GameObject _reportButton;

    private Parameter _param;

    public override void OnShow(UIParameter orgParam = null)
    {
        base.OnShow(orgParam);
        // A missing or wrong-typed parameter becomes an empty one, so the report button stays
        // hidden.
        _param = orgParam as Parameter ?? new Parameter();
        _text.text = _param.str;
        NGUITools.SetActive(_reportButton, _param.reportAble);
    }

    public void OnCopyClicked()
    {
        Utils.SetClipboardText(_param.str);
        UIManager.inst.ClosePopup(this.ID);
    }

    public void OnReportClicked()
    {
        // The report carries the sender uid, the source text and its language, and the machine
        // translation with its target language; the displayed str is not sent.
        Hashtable postData = new Hashtable();
        postData["uid"] = _param.uid;
        postData["text"] = _param.sourceText;
        postData["source"] = _param.sourceLanguage;
        postData["translation"] = _param.machineTargetText;
        postData["target"] = _param.targetLanguage;
        RequestManager.inst.SendRequest("chat:report", postData);
        UIManager.inst.ClosePopup(this.ID);
    }
}
