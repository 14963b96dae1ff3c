using UnityEngine;

/// <summary>
/// The red dot on a button, with the count of what waits behind it; hidden at 0.
/// </summary>
public class RedDotTipItem : MonoBehaviour
{
    [SerializeField]
    private UILabel _labelCount;

    public int TipCount { get; private set; }

    public void SetTipCount(int count)
    {
        TipCount = count;
        gameObject.SetActive(count > 0);
        if (_labelCount != null)
        {
            _labelCount.text = count.ToString();
        }
    }
}
