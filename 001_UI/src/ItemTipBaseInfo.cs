/*
 * Stores the item id for subclasses and shows the item's description, or empty text when the item
 * is unknown.
 */
using UnityEngine;

/// <summary>
/// 物品提示面板的基类：记下物品的internalId并显示它的描述；子类在此之上填各自的内容。
/// </summary>
public class ItemTipBaseInfo : MonoBehaviour
{
	public UILabel itemDesc;

	protected long internalId;

	public virtual void SetData(long itemId)
	{
		internalId = itemId;
		ItemStaticInfo info = ConfigManager.inst.DB_Items.GetItem(itemId);
		if (itemDesc != null)
		{
			itemDesc.text = info != null ? info.LocDescription : string.Empty;
		}
	}
}
