/*
 * Shows one migration reward as an item icon with its count, passing an empty string as the second
 * argument.
 */
using UnityEngine;

public class AccountMoveSlot : MonoBehaviour 
{
    [SerializeField]
    private ItemIconRenderer _itemIcon = null;

    public void SetData(long itemId, int itemCount)
    {
        _itemIcon.SetData(itemId, string.Empty, true, itemCount);
    }
}
