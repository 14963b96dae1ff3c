/*
 * Shows a popup filled from its Parameter with a title, a description and an image built into the
 * texture. While it is open, the effect of the popup found as "GrowupPopup" is switched off. On
 * close, the caller's callback runs, the texture is released and that effect is switched back on.
 */
using UI;
using System;
using UnityEngine;
public class GrowUpActivityDescriptionPopup : Popup
{
    public class Parameter : PopupParameter
    {
        public string title;
        public string description;
        public string image;
        /// <summary>
        /// Optional callback; OnClose skips it when null.
        /// </summary>
        public Action onCloseHandler;
    }
    public UILabel title = null;
    public UITexture texture = null;
    public UILabel description = null;

    private Parameter _param = null;

    public void OnCloseHandler()
    {
        UIManager.inst.ClosePopup(ID);
    }
    public override void OnOpen(UIControler.UIParameter orgParam)
    {
        base.OnOpen(orgParam);
        // Callers must pass a Parameter, since UpdateUI reads _param without a null check.
        _param = orgParam as Parameter;

        UpdateUI();

        // The effect is paused only when GrowupPopup is found, and OnClose does the same lookup to
        // restore it.
        Popup growupPopup = UIManager.inst.GetPopup("GrowupPopup");
        if(null != growupPopup)
        {
            GrowUpPopup popup = growupPopup as GrowUpPopup;
            popup.SetEffectActive(false);
        }
    }
    void UpdateUI()
    {
        title.text = _param.title;
        description.text = _param.description;
        // The image built here is released in OnClose.
        BuilderFactory.Instance.Build(texture, _param.image);
    }
    public override void OnClose(UIControler.UIParameter orgParam)
    {
        base.OnClose(orgParam);
        if(_param.onCloseHandler != null)
        {
            _param.onCloseHandler();
        }
        BuilderFactory.Instance.Release(texture);
        Popup growupPopup = UIManager.inst.GetPopup("GrowupPopup");
        if (null != growupPopup)
        {
            GrowUpPopup popup = growupPopup as GrowUpPopup;
            popup.SetEffectActive(true);
        }
    }
}
