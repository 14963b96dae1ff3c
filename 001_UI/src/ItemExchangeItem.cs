/*
 * One row of the exchange list: it shows an owned item with a step input and forwards each input
 * change to the owner's callback. The callback also receives the compose entry and the item id, so
 * the owner can tell which row changed. amount goes both to the item display and to the step
 * input.
 */
using UnityEngine;

public class ItemExchangeItem : MonoBehaviour
{
    public ItemStaticInfoComponent itemComponent;
    public UIStepInput stepInput;

    private ItemComposeInfo _composeInfo;
    private long _itemId;
    private System.Action<ItemComposeInfo, long, long> _onItemValueChange;

    public void SetData(ItemComposeInfo composeInfo, long itemId, int amount, long value, int step, System.Action<ItemComposeInfo, long, long> onItemValueChange)
    {
        _composeInfo = composeInfo;
        _itemId = itemId;
        _onItemValueChange = onItemValueChange;

        itemComponent.SetData(itemId, amount);
        stepInput.SetData(value, step, amount, OnValueChange);
    }

    private void OnValueChange(long value)
    {
        if(_onItemValueChange != null)
        {
            _onItemValueChange(_composeInfo, _itemId, value);
        }
    }
}
