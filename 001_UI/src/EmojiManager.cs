using System.Text;
using UnityEngine;

/// <summary>
/// Shows the emoji of a label's text as sprites: each emoji (a character outside the basic plane)
/// becomes a child sprite named after its code point ("emoji_1f600"), and the text keeps a space
/// in its place unless keepText.
/// </summary>
public class EmojiManager
{
    private const string EMOJI_PREFIX = "emoji_";

    private static EmojiManager _instance;

    public static EmojiManager Instance
    {
        get
        {
            if (_instance == null)
                _instance = new EmojiManager();
            return _instance;
        }
    }

    /// <summary>clearOld drops the emoji sprites an earlier call put on the label.</summary>
    public void ProcessEmojiLabel(UILabel label, bool keepText, bool clearOld)
    {
        if (label == null || string.IsNullOrEmpty(label.text))
            return;
        if (clearOld)
        {
            for (int i = label.transform.childCount - 1; i >= 0; i--)
            {
                Transform child = label.transform.GetChild(i);
                if (child.name.StartsWith(EMOJI_PREFIX))
                    Object.Destroy(child.gameObject);
            }
        }
        string text = label.text;
        StringBuilder shown = new StringBuilder(text.Length);
        for (int i = 0; i < text.Length; i++)
        {
            if (char.IsHighSurrogate(text[i]) && i + 1 < text.Length && char.IsLowSurrogate(text[i + 1]))
            {
                int codePoint = char.ConvertToUtf32(text[i], text[i + 1]);
                GameObject go = NGUITools.AddChild(label.gameObject);
                go.name = EMOJI_PREFIX + codePoint.ToString("x");
                UISprite sprite = go.AddComponent<UISprite>();
                sprite.spriteName = go.name;
                sprite.depth = label.depth + 1;
                shown.Append(keepText ? text.Substring(i, 2) : " ");
                i++;
            }
            else
            {
                shown.Append(text[i]);
            }
        }
        label.text = shown.ToString();
    }
}
