/*
 * Drives a tactics collection button. A numeric bubble type chooses which of two bubble icons is
 * visible. A point click starts the tactics guide, and a skill click goes to the nearest war rally
 * building controller among this object or its parents.
 */
using UnityEngine;

public class CollectionTacticsUI : MonoBehaviour
{
    public GameObject tacticsPointBubbleIcon;
    public GameObject tacticsSkillBubbleIcon;

    public void OnTacticsPointClick()
    {
        TinyAssistantProxy.Instance.StartTacticsGuide();
    }

    public enum BubbleType
    {
        BubbleType_None = 0,
        BubbleType_Gree = 1,
        BubbleType_Red = 2,
    }

    public void SetBubbleType(BubbleType bubbleType)
    {
        SetBubbleType((int)bubbleType);
    }

    /// <summary>
    /// A value of 1 shows only the point icon and 2 shows only the skill icon. Any other value, 0
    /// included, hides both icons.
    /// </summary>
    public void SetBubbleType(int bubbleType)
    {
        NGUITools.SetActive(tacticsPointBubbleIcon, (1 == bubbleType));
        NGUITools.SetActive(tacticsSkillBubbleIcon, (2 == bubbleType));
    }

    public void OnTacticsSkillClick()
    {
        // If no war rally controller is found on this object or its parents, the click does
        // nothing.
        BuildingControllerWarRally warRally = GetComponentInParent<BuildingControllerWarRally>();
        if (null != warRally)
        {
            warRally.OnTacticsMainClicked();
        }
    }
}
