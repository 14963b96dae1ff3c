using System;

/// <summary>A tutorial step's view: it tells onFinished when the player has done the step.</summary>
public interface ITutorial
{
    Action onFinished { get; set; }

    void ResetSelf();
}
