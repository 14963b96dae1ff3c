/// <summary>
/// Plays a widget's UITweener as a transition and does nothing if the widget has none. Colliders
/// and buttons beneath the widget can be disabled while it runs. The loop callback keeps calling
/// the action while alpha is under 0.9; once alpha reaches that, it restores input and stops the
/// tweener. Reset samples the tween at its start and restores input.
/// </summary>
public static class UITransition
{
    public static void Execute(UIWidget root, System.Action action, bool disableColliders = true)
    {
        UITweener tweener = root.GetComponent<UITweener>();

        if (tweener != null)
        {
            root.alpha = 1f;

            if (disableColliders)
            {
                EnableColliders(root, false);
            }

            tweener.SetOnLoop(delegate()
            {
                if (root.alpha < 0.9f)
                {
                    if (action != null)
                    {
                        action();
                    }
                }
                else
                {
                    if (disableColliders)
                    {
                        EnableColliders(root, true);
                    }

                    tweener.enabled = false;
                }
            });
            tweener.PlayForward();
        }
    }

    public static void Reset(UIWidget root)
    {
        UITweener tweener = root.GetComponent<UITweener>();

        if (tweener != null)
        {
            tweener.Sample(0, true);
            tweener.enabled = false;
            EnableColliders(root, true);
        }
    }

    private static void EnableColliders(UIWidget root, bool state)
    {
        // Includes inactive children, so hidden parts are switched as well.
        UnityEngine.Collider[] cs = root.GetComponentsInChildren<UnityEngine.Collider>(true);

        foreach (UnityEngine.Collider c in cs)
        {
            c.enabled = state;
        }

        UIButton[] btns = root.GetComponentsInChildren<UIButton>(true);

        foreach (UIButton b in btns)
        {
            b.isEnabled = state;
            // Buttons are forced into Disabled or Normal immediately, so their look matches the
            // input state.
            UIButtonColor.State s = state ? UIButtonColor.State.Normal : UIButtonColor.State.Disabled;
            b.SetState(s, true);
        }
    }
}
