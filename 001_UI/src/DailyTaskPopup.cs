/*
 * Popup host for the daily task view. OnOpen hands the bubble type from OpenParameter to
 * DailyTaskPopupView.Init and subscribes to two DailyTaskManager events. OnClose disposes the view
 * and unsubscribes before the base close. The close button plays the view's close tween first,
 * while the manager's close event closes at once.
 */
using UnityEngine;

public class DailyTaskPopup : UI.Popup
{
	/************************************************************************************/
	public class OpenParameter : UI.Popup.PopupParameter
	{
		public DailyTaskBubbleType bubbleType;
	}
	/************************************************************************************/

	public DailyTaskPopupView popupView;
	
	public override void OnOpen(UI.UIControler.UIParameter orgParam = null)
	{
		base.OnOpen(orgParam);
		// orgParam must be an OpenParameter. Otherwise the as-cast yields null and the member
		// access throws.
		popupView.Init((orgParam as OpenParameter).bubbleType);

		DailyTaskManager.Instance.CloseDailyTaskPopupEvent += ClosePopupEventHandler;
		DailyTaskManager.Instance.DlgTableScrollViewResetPositionEvent += DlgTableScrollViewResetPositionEventHnadler;
	}
	
	public override void OnClose(UI.UIControler.UIParameter orgParam)
	{
		popupView.Dispose();

		DailyTaskManager.Instance.CloseDailyTaskPopupEvent -= ClosePopupEventHandler;
		DailyTaskManager.Instance.DlgTableScrollViewResetPositionEvent -= DlgTableScrollViewResetPositionEventHnadler;

		base.OnClose(orgParam);
	}

	public void OnClickCloseBtn()
	{
		popupView.tween.TweenClose(delegate{
			UI.UIManager.inst.ClosePopup(ID);
		});
	}

    public void ClosePopupEventHandler()
	{
		UI.UIManager.inst.ClosePopup(ID);
	}

	public void DlgTableScrollViewResetPositionEventHnadler()
	{
		popupView.DlgResetPosition();
	}
}
