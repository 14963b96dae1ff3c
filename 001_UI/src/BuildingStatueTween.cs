/*
 * Fades the center and right panels in from alpha 0 to 1 over durationFadeIn; a statue or tab
 * click fades both panels, while a component cell click fades only the right panel.
 */
using UnityEngine;

public class BuildingStatueTween : MonoBehaviour
{
    //中间界面
    public UIPanel centerPanel;
    //右边界面
    public UIPanel rightPanel;
    //淡入效果
    public float durationFadeIn = 0.4f;

    //点击神像或右边上方的tab执行缓动消失界面在执行右边的缓动
    public void ClickStatueOrTabTween()
    {
        // Alpha is set to 0 first so the tween starts from fully transparent.
        centerPanel.alpha = 0;
        TweenAlpha.Begin(centerPanel.gameObject, durationFadeIn, 1, 0);

        ClickAvalonArtifactComponentTween();
    }

    //点击AvalonArtifactComponent的cell的tween
    public void ClickAvalonArtifactComponentTween()
    {
        rightPanel.alpha = 0;
        TweenAlpha.Begin(rightPanel.gameObject, durationFadeIn, 1, 0);
    }
}
