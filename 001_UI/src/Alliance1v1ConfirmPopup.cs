/*
 * A confirmation popup that shows a title, content text and an image. It uses either a single
 * confirm button or a left/right pair, plus a "don't show again" toggle. OnShow stores the
 * caller's Parameter and clears the toggle choice, then UpdateUI fills the widgets from it. Each
 * click handler first closes the popup, then writes 1 under ignoreKey for the current user if the
 * toggle was picked, and only then runs the matching callback.
 */
using System;
using UnityEngine;
using UI;

public class Alliance1v1ConfirmPopup : Popup
{
    public class Parameter : Popup.PopupParameter
    {
        public string title;
        public string content;
        public string imagePath;
        public string confirmText;
        public Action onConfirmCallback;
        public Action onLeftCallback;
        public string ignoreKey;
        public bool hintOnce;
        public string leftButtonText;
        public string rightButtonText;
        /// <summary>
        /// Defaults to true, so the popup shows the single-button layout unless the caller sets
        /// this to false.
        /// </summary>
        public bool oneButtonStyle = true;
    }

    [SerializeField]
    private UILabel _labelTitle;
    [SerializeField]
    private UILabel _labelContent;
    [SerializeField]
    private UILabel _labelConfirmButton;
    [SerializeField]
    private UITexture _texture;
    [SerializeField]
    private UILabel _labelLeftButton;
    [SerializeField]
    private UILabel _labelRightButton;
    [SerializeField]
    private Transform _transformOneButton;
    [SerializeField]
    private Transform _transformTwoButtons;
    [SerializeField]
    private UIToggle _toggle;

    private Parameter _param;
    /// <summary>
    /// Mirrors the toggle through OnToggleValueChanged and is cleared on every show. The flag is
    /// written only when a button is pressed.
    /// </summary>
    private bool _pickIgnore;

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);

        _param = orgParam as Parameter;
        _pickIgnore = false;

        UpdateUI();
    }

    public override void OnHide(UIControler.UIParameter orgParam)
	{
		base.OnHide(orgParam);
	}

    public void OnCloseClick()
    {
        UIManager.inst.ClosePopup(ID, null);
    }

    public void OnToggleValueChanged()
    {
        _pickIgnore = _toggle.value;
    }

    public void OnConfirmClick()
    {
        // The popup closes before the flag is written and the callback runs; _param stays set, so
        // both steps still read it after closing.
        OnCloseClick();

        if (_pickIgnore)
        {
            PlayerPrefsEx.SetIntByUid(_param.ignoreKey, 1);
        }

        if (_param != null && _param.onConfirmCallback != null)
        {
            _param.onConfirmCallback();
        }
    }

    public void OnLeftClick()
    {
        OnCloseClick();

        if (_pickIgnore)
        {
            PlayerPrefsEx.SetIntByUid(_param.ignoreKey, 1);
        }

        if (_param != null && _param.onLeftCallback != null)
        {
            _param.onLeftCallback();
        }
    }

    private void UpdateUI()
    {
        if (_param != null)
        {
            _labelTitle.text = _param.title;
            _labelContent.text = _param.content;
            _labelConfirmButton.text = _param.confirmText;

            BuilderFactory.Instance.HandyBuild(_texture, _param.imagePath, null, true, true, string.Empty);

            // With hintOnce, the toggle is hidden and the flag is written as soon as the popup is
            // shown, so the showing counts even if no button is pressed.
            if (_param.hintOnce)
            {
                NGUITools.SetActive(_toggle.gameObject, false);
                PlayerPrefsEx.SetIntByUid(_param.ignoreKey, 1);
            }

            _labelLeftButton.text = _param.leftButtonText;
            _labelRightButton.text = _param.rightButtonText;

            // Exactly one of the two button groups is active at a time.
            NGUITools.SetActive(_transformOneButton.gameObject, _param.oneButtonStyle);
            NGUITools.SetActive(_transformTwoButtons.gameObject, !_param.oneButtonStyle);
        }
    }
}
