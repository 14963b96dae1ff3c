using System;
using UnityEngine;

/// <summary>
/// Takes the events that an animation clip sends to its object and hands them on: the clip's
/// end (AnimationEnd) to onAnimationEnd, a named event (AnimationEvent) to onAnimationEvent.
/// </summary>
public class AnimationEventReceiver : MonoBehaviour
{
    public Action onAnimationEnd;
    public Action<string> onAnimationEvent;

    public void AnimationEnd()
    {
        if (onAnimationEnd != null)
            onAnimationEnd();
    }

    public void AnimationEvent(string param)
    {
        if (onAnimationEvent != null)
            onAnimationEvent(param);
    }
}
