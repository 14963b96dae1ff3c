/*
 * Draws one day button in the day row, with a normal look, a selected look, a lock sprite and a
 * red point. SetData stores the day and labels it with DayIndex + 1, so index 0 reads as day 1. It
 * shows the lock for days after the current one; for example, with today at 2, indexes 3 and up
 * are locked. SetLabelSelect and SetLabelNormal hide everything first, red point included, so
 * ShowRedPoint has to be called after them.
 */
using System;
using UnityEngine;

public class KingsRoadMainDlgDaySelectSlot : MonoBehaviour
{
    [SerializeField]
    private GameObject mGoNormal;
    [SerializeField]
    private GameObject mGoSelected;

    [SerializeField]
    private GameObject mGoRedPoint;

    [SerializeField]
    private UILabel mLabelNormal;

    [SerializeField]
    private UISprite mSpriteLock;

    [SerializeField]
    private UILabel mLabelSelected;

    /// <summary>
    /// Stays null until SetData gets non-null data; while it is null, SetLabelSelect and
    /// SetLabelNormal leave the slot fully hidden.
    /// </summary>
    protected KingRoad_SomeDayQuestList _Data = null;

    public void SetData(KingRoad_SomeDayQuestList data)
    {
        if (data == null)
            return;

        _Data = data;

        String day = Utils.XLATParam("event_king_road_claim_day_tag", _Data.DayIndex + 1);
        mLabelSelected.text = day;
        mLabelNormal.text = day;

        int nMaxOpenTime = KingsRoadMgr.Instance.GetCurrentDayIdx();
        if(_Data.DayIndex <= nMaxOpenTime)
        {
            NGUITools.SetActive(mSpriteLock.gameObject, false);
        }
        else
        {
            NGUITools.SetActive(mSpriteLock.gameObject, true);
        }
    }

    public void ShowRedPoint(bool b)
    {
        if(mGoRedPoint!=null)
        {
            NGUITools.SetActive(mGoRedPoint, b);
        }
    }

    public void SetLabelSelect()
    {
        HideAllObj();

        if(_Data == null)
            return;

        NGUITools.SetActive(mGoSelected, true);
    }

    public void SetLabelNormal()
    {
        HideAllObj();

        if(_Data == null)
            return;
        
        NGUITools.SetActive(mGoNormal, true);
    }

    public void HideAllObj()
    {
        if(mGoNormal!=null)
        {
            NGUITools.SetActive(mGoNormal, false);
        }
        if(mGoSelected!=null)
        {
            NGUITools.SetActive(mGoSelected, false);
        }
        if(mGoRedPoint!=null)
        {
            NGUITools.SetActive(mGoRedPoint, false);
        }
    }

}
