/*
 * Holds two game-wide events, each raised through its own method, which does nothing when no
 * handler is subscribed.
 */
using System;

/// <summary>Game-wide events (GameEngine.Instance.events).</summary>
public class GameEvents
{
    public event Action<string> OnCityRenamed;
    public event Action<CityManager.ResourceTypes> onCityHUDResourceClicked;

    public void Publish_onCityHUDResourceClicked(CityManager.ResourceTypes type)
    {
        if (onCityHUDResourceClicked != null)
            onCityHUDResourceClicked(type);
    }

    public void CityRenamed(string newName)
    {
        if (OnCityRenamed != null)
            OnCityRenamed(newName);
    }
}
