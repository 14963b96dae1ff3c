/*
 * Lazily created singleton that relays a gem bubble end event to its subscribers; Dispose removes
 * all subscribers.
 */
using UnityEngine;

public class GlobalCallBack
{
    public event Callback gemBubbleEnd;

    private static GlobalCallBack instance = null;

    public static GlobalCallBack Instance
    {
        get
        {
            if (instance == null)
            { 
                instance = new GlobalCallBack();
            }
            return GlobalCallBack.instance;
        }
    }

    public void Dispose()
    {
        gemBubbleEnd = null;
    }

    public void FireGemBubbleEnd()
    {
        // Firing with no subscribers does nothing.
        if (gemBubbleEnd != null)
        {
            gemBubbleEnd();
        }
    }
}
