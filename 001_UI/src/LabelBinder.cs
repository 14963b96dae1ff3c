using UnityEngine;

/// <summary>A row's labels, filled in order by SetLabels.</summary>
public class LabelBinder : MonoBehaviour
{
    public UILabel[] labels = new UILabel[0];

    public void SetLabels(params string[] texts)
    {
        for (int i = 0; i < labels.Length && i < texts.Length; i++)
        {
            if (labels[i] != null)
                labels[i].text = texts[i];
        }
    }
}
