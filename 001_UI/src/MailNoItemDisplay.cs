using UnityEngine;

/// <summary>
/// Shown in place of an empty mail list, telling that the box is empty.
/// </summary>
public class MailNoItemDisplay : MonoBehaviour
{
    public UILabel tipLabel;

    public void Show(MailCategory category)
    {
        gameObject.SetActive(true);
        tipLabel.text = category == MailCategory.Favorite ? Utils.XLAT("mail_favorites_empty") : Utils.XLAT("mail_box_empty");
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
