using UnityEngine;

/// <summary>
/// One benefit line of a hero's benefit lists: its text, colour and outline, and the separator
/// line under it.
/// </summary>
public class HeroBookBenefitItem : MonoBehaviour
{
    [SerializeField]
    private UILabel _content;
    [SerializeField]
    private GameObject _line;

    public void SetData(string content)
    {
        _content.text = content;
    }

    public void SetTextColor(Color color)
    {
        _content.color = color;
    }

    public void SetTextEffect(UILabel.Effect effect, Color effectColor)
    {
        _content.effectStyle = effect;
        _content.effectColor = effectColor;
    }

    public void SetLineEnabled(bool enabled)
    {
        NGUITools.SetActive(_line, enabled);
    }
}
