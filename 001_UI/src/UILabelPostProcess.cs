using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// Turns what a label's text names into things to touch: each coordinate written as
/// "K:1 X:2 Y:3" gets a child link (a copy of the template) that shows that tile on the kingdom map.
/// </summary>
public static class UILabelPostProcess
{
    private static readonly Regex CoordinatePattern = new Regex(@"K:(\d+)\s*X:(\d+)\s*Y:(\d+)");

    public static void ProcessCoordinate(UILabel label, GameObject template)
    {
        if (label == null || template == null || string.IsNullOrEmpty(label.text))
            return;
        foreach (Match match in CoordinatePattern.Matches(label.text))
        {
            Coordinate location = new Coordinate(long.Parse(match.Groups[1].Value), long.Parse(match.Groups[2].Value), long.Parse(match.Groups[3].Value));
            GameObject link = NGUITools.AddChild(label.gameObject, template);
            link.name = location.ToString();
            link.SetActive(true);
            UIEventListener.Get(link).onClick = go => GotoLocation(location);
        }
    }

    /// <summary>Shows the tile on the kingdom map, leaving the city first.</summary>
    public static void GotoLocation(Coordinate location)
    {
        GameEngine.Instance.CurrentGameMode = GameEngine.GameMode.PVPMode;
        PVPSystem.Instance.Map.GotoLocation(location, false);
    }
}
