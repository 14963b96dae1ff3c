/*
 * Shows a segmented bar by enabling the first value sprites and hiding the rest.
 */
using UnityEngine;

public class BarracksGridBar : MonoBehaviour
{
    public UISprite[] sprites;

    public void SetValue(int value)
    {
        for (int i = 0; i < sprites.Length; i++)
        {
            // A value of zero or less hides every sprite.
            if (i < value)
            {
                sprites[i].enabled = true;
            }
            else
            {
                sprites[i].enabled = false;
            }
        }
    }
}
