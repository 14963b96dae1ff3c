using System;

/// <summary>Game-wide events (GameEngine.Instance.events).</summary>
public class GameEvents
{
    public event Action<string> OnCityRenamed;

    public void CityRenamed(string newName)
    {
        if (OnCityRenamed != null)
            OnCityRenamed(newName);
    }
}
