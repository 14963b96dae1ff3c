/*
 * Fills a fortune reward widget from a FortuneData. The tip text is built from the Loc key with
 * the max and current counts, the icon, frame and name come from the item's config, and the amount
 * is shown as "×" plus AddCount.
 */
using UnityEngine;

public class HeraldFortuneView : MonoBehaviour
{
	[SerializeField]
	private UILabel _labelTip;

	[SerializeField]
	private UITexture _texIcon;

	[SerializeField]
	private UITexture _texFrame;

	[SerializeField]
	private UILabel _labelName;

	[SerializeField]
	private UILabel _labelCount;

	public void SetData(HeraldFortuneView.FortuneData data)
	{
		this._labelTip.text = Utils.XLAT(data.Loc, new object[]
		{
			"0",
			data.MaxCount.ToString(),
			"1",
			data.CurrentCount.ToString()
		});
		BuilderFactory.Instance.HandyBuild(this._texIcon, data.ItemInfo.ImagePath, null, true, true, string.Empty);
		BuilderFactory.Instance.HandyBuild(this._texFrame, data.ItemInfo.QualityImagePath, null, true, true, string.Empty);
		this._labelName.text = data.ItemInfo.LocName;
		this._labelCount.text = "×" + data.AddCount.ToString();
	}

	public class FortuneData
	{
		public string Loc;

		public long ItemID;

		public long MaxCount;

		public long CurrentCount;

		public long AddCount;

		private ItemStaticInfo _itemInfo;

		/// <summary>
		/// Looked up in DB_Items on first access and cached; a null result is looked up again on
		/// the next access. SetData reads it three times.
		/// </summary>
		public ItemStaticInfo ItemInfo
		{
			get
			{
				if (this._itemInfo == null)
				{
					this._itemInfo = ConfigManager.inst.DB_Items.GetItem(this.ItemID);
				}
				return this._itemInfo;
			}
		}
	}
}
