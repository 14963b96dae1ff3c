/*
 * Shows one finished auction record as a list row. SetData stores the record and redraws the row
 * at once: the labels, the time elapsed since the win, and either an artifact picture or an item
 * icon. A click opens the record detail popup with the same record. The row keeps no other state,
 * so SetData must run before a click carries any record.
 */
using UnityEngine;
using System.Collections.Generic;

public class AuctionRecordItemRenderer : MonoBehaviour
{
	public ItemIconRenderer itemRenderer;
	public UILabel itemCount;
	public UILabel itemWinTime;
	public UILabel itemWinPrice;
	public UILabel winnerName;
	public UITexture itemArtifactTexture;
	public UITexture itemArtifactFrame;
	private AuctionRecordItemInfo _itemInfo;
	public void SetData(AuctionRecordItemInfo itemInfo)
	{
		_itemInfo = itemInfo;
		UpdateUI ();
	}

	public void OnRecordItemClicked()
	{
		// The stored record is passed on as it is; before SetData runs it is null.
		UI.UIManager.inst.OpenPopup ("Auction/AuctionHallRecordInfoPopup", new AuctionHallRecordInfoPopup.Parameter(){auctionRecordItemInfo = _itemInfo});
	}

	private void UpdateUI()
	{
		if (_itemInfo == null)
		{
			return;
		}

		itemCount.text = "x" + _itemInfo.itemCount;
		itemWinPrice.text = _itemInfo.itemWinPrice.ToString();
		winnerName.text = Utils.XLAT ("exchange_history_winner") + _itemInfo.winerName;

		// Elapsed time, divided as seconds; e.g. dt = 93,780 gives days 1 (26 hours / 24), hours 2
		// (26 % 24) and minutes 3 (180 / 60).
		long dt = NetServerTime.inst.ServerTimestamp - _itemInfo.itemWinTime;
		long days = dt / 3600L / 24L;
		long hours = dt / 3600L % 24L;
		long minutes = dt % 3600L / 60;
		Dictionary<string, string> para = new Dictionary<string, string>();
		para.Add("d", days > 0L ? days.ToString() + Utils.XLAT("chat_time_day") : string.Empty);
		para.Add("h", hours > 0L ? hours.ToString() + Utils.XLAT("chat_time_hour") : string.Empty);
		// Minutes test >= 0 rather than > 0, so a win under a minute ago still shows 0 minutes
		// instead of an empty part.
		para.Add("m", minutes >= 0L ? minutes.ToString() + Utils.XLAT("chat_time_min") : string.Empty);
		itemWinTime.text = I2.Loc.ScriptLocalization.GetWithPara("chat_time_display", para, true);

		// Artifacts hide the item renderer's frame and show a fixed frame plus the artifact image.
		// Other items pass their id to ItemIconRenderer, which draws its own frame.
		if (_itemInfo.IsArtifact)
		{
			BuilderFactory.Instance.HandyBuild (itemArtifactFrame, "Texture/Equipment/frame_equipment_5", null, true, false, string.Empty);
			NGUITools.SetActive(itemRenderer.equipmentItemFrame.gameObject, false);
			NGUITools.SetActive(itemArtifactFrame.gameObject, true);
			NGUITools.SetActive(itemArtifactTexture.gameObject, true);
			ArtifactInfo artifactInfo = ConfigManager.inst.DB_Artifact.Get (_itemInfo.itemArtifactId);
			if (artifactInfo != null) {
				BuilderFactory.Instance.HandyBuild (itemArtifactTexture, artifactInfo.ImagePath, null, true, false, string.Empty);
			}
		} else {
			NGUITools.SetActive(itemArtifactFrame.gameObject, false);
			NGUITools.SetActive(itemArtifactTexture.gameObject, false);
			itemRenderer.ItemId = _itemInfo.itemId;
		}
	}
}
