/*
 * Fills the spin result screen with the current score, a grid of received items with some
 * highlighted, and the spin item icon. It also shows the cost of repeating the same number of
 * spins, coloured by whether the player holds enough items.
 */
using System.Collections.Generic;
using UnityEngine;

public class GoldBoxResultMainView : MonoBehaviour
{
	public UILabel scoreLabel;

	public UIGrid grid;
	public PrefabPool prefabPool;
	public UIScrollView scrollView;

	public UILabel btnLabel;
	public UITexture iconTexture;
	public UILabel consumeLabel;

	public GoldBoxResultAnimation animation;

	public void SetData(int times, long score, List<DB.GoldBoxData.Record> recordList, long itemId, long haveItemCount, GoldenBoxMainInfo mainInfo)
	{
		scoreLabel.text = Utils.XLAT("event_gold_chest_current_score", 0, score);

		List<ItemStaticInfoComponent> itemStaticInfoList = null;
		int cnt = recordList.Count;
		// The pool fills this local list with the components used for the records.
		prefabPool.GetSpawnCount<ItemStaticInfoComponent>(cnt, ref itemStaticInfoList, true);

		for (int i = 0; i < cnt; i++)
		{
			itemStaticInfoList[i].SetData(recordList[i].id, recordList[i].num);
			// Items are highlighted when their drop entry in the event's reward group has
			// showEffect above zero. Items without a drop entry are not highlighted.
			GoldenBoxDropInfo dropInfo = ConfigManager.inst.DB_GoldenBoxDrop.GetDataByItemInternalId(recordList[i].id, mainInfo.rewardGroup);
			NGUITools.SetActive(itemStaticInfoList[i].selectObj, dropInfo != null && dropInfo.showEffect > 0);
		}

		grid.Reposition();
		scrollView.ResetPosition();

		ItemStaticInfo itemStaticInfo = ConfigManager.inst.DB_Items.GetItem(itemId);

		if (null != itemStaticInfo)
		{
			BuilderFactory.Instance.Build(iconTexture, itemStaticInfo.ImagePath);
		}

		// Only 1 and 10 spins set the cost label, and other counts leave it as it was. A ten-spin
		// costs itemReqValue times tenPriceRate, for example 5 × 9 = 45 items.
		if (times == 1)
		{
			consumeLabel.text = mainInfo.itemReqValue.ToString();
			// The cost is shown in a gold colour when the player can afford it and in red
			// otherwise.
			consumeLabel.color = haveItemCount >= mainInfo.itemReqValue ? new UnityEngine.Color(247f / 255f, 204f / 255f, 1f / 255f) : UnityEngine.Color.red;
		}
		else if (times == 10)
		{
			consumeLabel.text = (mainInfo.itemReqValue * mainInfo.tenPriceRate).ToString();
			consumeLabel.color = haveItemCount >= (mainInfo.itemReqValue * mainInfo.tenPriceRate) ? new UnityEngine.Color(247f / 255f, 204f / 255f, 1f / 255f) : UnityEngine.Color.red;
		}

		btnLabel.text = Utils.XLAT("event_gold_chest_spin_times_button", 0, times);
	}

	/// <summary>
	/// Forwards to the animation, which removes its event subscriptions.
	/// </summary>
	public void Dispose()
	{
		animation.Dispose();
	}
}
