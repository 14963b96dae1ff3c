/*
 * Fades panels back in after a selection. Each method restarts its own panel and calls the next
 * one down, so an equipment click fades tab, left and center panels, a tab click fades left and
 * center, and a gem click fades only center.
 */
using UnityEngine;

public class GemRepositoryTween : MonoBehaviour
{
    public UIPanel tabPanel;

    public UIPanel leftPanel;

    public UIPanel centerPanel;

    public float durationFadeIn = 0.5f;

    public void ClickEquipTween()
    {
        // Alpha is zeroed first so each fade starts from fully transparent.
        tabPanel.alpha = 0;
        TweenAlpha.Begin(tabPanel.gameObject, durationFadeIn, 1, 0);
        ClickTabTween();
    }

    public void ClickTabTween()
    {
        leftPanel.alpha = 0;
        TweenAlpha.Begin(leftPanel.gameObject, durationFadeIn, 1, 0);
        ClickGemTween();
    }

    public void ClickGemTween()
    {
        centerPanel.alpha = 0;
        TweenAlpha.Begin(centerPanel.gameObject, durationFadeIn, 1, 0);
    }
}
