/*
 * Slides a panel between its origin and x 1253 over 0.2 seconds. While the opening slide runs, the
 * lock and unfold objects are shown and the collapse object is hidden; OpenFinishCallBack swaps
 * them back when it ends.
 */
using UnityEngine;

public class DailyTaskTween : MonoBehaviour {
    
	public Transform openCloseTrans;
    public GameObject lockObj;
    public GameObject unfoldObj;
    public GameObject collapseObj;

    public void TweenOpen()
    {
        NGUITools.SetActive(lockObj, true);
        NGUITools.SetActive(unfoldObj, true);
        NGUITools.SetActive(collapseObj, false);
        openCloseTrans.localPosition = Vector3.zero;
        TweenPosition ts = TweenPosition.Begin(openCloseTrans.gameObject,0.2f,new Vector3(1253f, 0f, 0f), false);
        ts.AddOnFinished(OpenFinishCallBack);
    }

    void OpenFinishCallBack()
    {
        NGUITools.SetActive(lockObj, false);
        NGUITools.SetActive(unfoldObj, false);
        NGUITools.SetActive(collapseObj, true);
    }

    /// <summary>
    /// Slides back to the origin and runs the caller's callback when the slide ends; the three
    /// objects are not changed here.
    /// </summary>
    public void TweenClose(EventDelegate.Callback finishCallBack)
    {        
        TweenPosition ts = TweenPosition.Begin(openCloseTrans.gameObject,0.2f,new Vector3(0f, 0f, 0f), false);
        ts.AddOnFinished(finishCallBack);
    }    
}
