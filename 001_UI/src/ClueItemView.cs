/*
 * Displays one named row with a button. A click passes the stored name to the click callback and
 * then runs the close callback, each only if it was set.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class ClueItemView : MonoBehaviour
{
    [SerializeField]
    UILabel m_name_txt;
    [SerializeField]
    UILabel m_btn_txt;
    [SerializeField]
    UIButton m_btn;
    [SerializeField]
    GameObject _RootLine;

    Action<string> OnClickedCallBack;
    Action OnPopUpClose;

    string m_name;

    public void SetData(string title_, string btnTxt_, Action<string> OnClickCB_, Action OnPopUpClose_)
    {
        m_name = title_;
        m_name_txt.text = title_;
        m_btn_txt.text = btnTxt_;
        OnClickedCallBack = OnClickCB_;
        OnPopUpClose = OnPopUpClose_;
    }

    public void SetLineEnabled(bool enable)
    {
        _RootLine.SetActive(enable);
    }

    /// <summary>
    /// The name callback runs before the close callback, so a handler sees the selection before the
    /// popup closes.
    /// </summary>
    public void OnButtonClicked()
    {
        if (OnClickedCallBack != null)
        {
            OnClickedCallBack(m_name);
        }
        if (OnPopUpClose != null)
        {
            OnPopUpClose();
        }
    }
}
