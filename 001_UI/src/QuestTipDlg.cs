using UnityEngine;

/// <summary>The recommended quest's bar on the HUD: a touch takes the player where the quest's link (linkCommand) says.</summary>
public class QuestTipDlg : MonoBehaviour
{
    public UILabel questLabel;

    public string linkCommand;

    public void SetQuest(string text, string link)
    {
        questLabel.text = text;
        linkCommand = link;
    }

    public void OnClickHandler()
    {
        if (!string.IsNullOrEmpty(linkCommand))
            LinkerHub.Instance.Distribute(linkCommand);
    }
}
