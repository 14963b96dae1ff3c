/*
 * Switches a UIButton between a greyed look and its normal colours, caching the button's original
 * state colours on first use so NormalButton can put them back.
 */
using UnityEngine;

[RequireComponent(typeof(UIButton))]
public class UIButtonGray : MonoBehaviour
{
    public UIButton button = null;

    Color _defaultColor;
    Color _hover;
    Color _pressed;

    bool _init = false;

    /// <summary>
    /// Runs once; SetGray calls it before any change, so the cached colours are the button's
    /// untouched ones.
    /// </summary>
    void Init()
    {
        if (!_init)
        {
            if (null == button)
                button = GetComponent<UIButton>();

            _defaultColor = button.defaultColor;
            _hover = button.hover;
            _pressed = button.pressed;

            _init = true;
        }
    }

    public void SetGray(bool gray, bool onlyColor = false)
    {
        Init();
        if (gray)
            GrayButton(onlyColor);
        else
            NormalButton(onlyColor);
    }

    void GrayButton(bool onlyColor)
    {
        // onlyColor skips GreyUtility and only whitens the tween target and the state colours; it
        // does nothing if the tween target has no UIWidget.
        if (onlyColor)
        {
            UIWidget uiWidget = button.tweenTarget.GetComponent<UIWidget>();
            if (null != uiWidget)
            {
                uiWidget.color = Color.white;
                button.defaultColor = Color.white;
                button.hover = Color.white;
                button.pressed = Color.white;
            }
        }
        else
        {
            GreyUtility.Grey(button.gameObject, true);

            button.defaultColor = new Color(0, 0, 1, 1);
            button.hover = new Color(0, 0, 1, 1);
            button.pressed = new Color(0, 0, 1, 1);
        }
    }

    void NormalButton(bool onlyColor)
    {
        // GreyUtility.Normal runs only in the full mode, while the cached colours are restored in
        // both modes.
        if (!onlyColor)
            GreyUtility.Normal(button.gameObject, true);

        UIWidget uiWidget = button.tweenTarget.GetComponent<UIWidget>();
        if (null != uiWidget)
            uiWidget.color = _defaultColor;

        button.defaultColor = _defaultColor;
        button.hover = _hover;
        button.pressed = _pressed;
    }
}
