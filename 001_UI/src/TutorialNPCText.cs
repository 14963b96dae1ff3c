using UnityEngine;

/// <summary>The NPC's speech of a tutorial step: the step's text term, localized, in a label.</summary>
public class TutorialNPCText : MonoBehaviour, INPCMode
{
    public UILabel content;

    public void SeedData(string text)
    {
        content.text = Utils.XLAT(text);
    }
}
