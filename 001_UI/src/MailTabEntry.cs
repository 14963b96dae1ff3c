using UnityEngine;

/// <summary>
/// A mail box tab: its category and the count of its unread mail (hidden at 0).
/// </summary>
public class MailTabEntry : MonoBehaviour
{
    public MailCategory type;
    public GameObject redPoint;
    public UILabel countLabel;

    public void UpdateUI(long unreadCount)
    {
        redPoint.SetActive(unreadCount > 0);
        countLabel.text = unreadCount < 100 ? unreadCount.ToString() : "99+";
    }
}
