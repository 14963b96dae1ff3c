/*
 * Popup wrapper for the gold box result view. OnOpen takes an OpenParameter, reads the player's
 * count of the event item once, fills the main view and starts its animation. The repeat button
 * closes the popup, then either requests another spin or opens the get-more popup, judged by the
 * count read at open. Closing runs the caller's onCloseHandler whenever one was given.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UI;

public class GoldBoxResultPopup : Popup
{
	public GoldBoxResultMainView mainView;

	private int _times;
	private long _haveItemCount;
	private GoldenBoxMainInfo _mainInfo;
	private System.Action _onCloseHandler;

	public class OpenParameter : Popup.PopupParameter
	{
		public int times;
		public long score;
		public List<DB.GoldBoxData.Record> recordList;
		public GoldenBoxMainInfo mainInfo;
		public long ratio;
		public System.Action onCloseHandler;
	}

	public override void OnOpen(UIControler.UIParameter orgParam = null)
	{
		base.OnOpen(orgParam);

		OpenParameter param = orgParam as OpenParameter;

		_times = param.times;
		_mainInfo = param.mainInfo;
		_onCloseHandler = param.onCloseHandler;

		long itemId = ActivityManager.Instance.goldBoxActivityData.itemId;

		// This is a snapshot taken at open time, and the button handler compares against it.
		_haveItemCount = ItemBag.Instance.GetItemCount(ActivityManager.Instance.goldBoxActivityData.itemId);

		NGUITools.SetActive(gameObject, true);
		mainView.SetData(_times, param.score, param.recordList, itemId, _haveItemCount, _mainInfo);
		mainView.animation.PlayAnimation(param.score, param.ratio);
	}

	public override void OnClose(UIControler.UIParameter orgParam)
	{
		mainView.Dispose();
		base.OnClose(orgParam);
	}

	public void OnClickOpenBoxBtn()
	{
		// Closing first also runs onCloseHandler before any new request or popup.
		OnClickCloseBtn();

		// Same cost rule as the view: 1 spin needs itemReqValue and 10 spins need itemReqValue
		// times tenPriceRate. Any other count only closes the popup.
		if (_times == 1)
		{
			if (_haveItemCount >= _mainInfo.itemReqValue)
			{
				GoldBoxManager.Instance.SendRequestOpenBox(_mainInfo, _times);
			}
			else
			{
				UIManager.inst.OpenPopup("GoldBox/GoldBoxGetMorePopup", null);
			}
		}
		else if (_times == 10)
		{
			if (_haveItemCount >= (_mainInfo.itemReqValue * _mainInfo.tenPriceRate))
			{
				GoldBoxManager.Instance.SendRequestOpenBox(_mainInfo, _times);
			}
			else
			{
				UIManager.inst.OpenPopup("GoldBox/GoldBoxGetMorePopup", null);
			}
		}
	}

	public override void OnClickCloseBtn()
	{
		base.OnClickCloseBtn();

		if (null != _onCloseHandler)
		{
			_onCloseHandler();
		}
	}
}
