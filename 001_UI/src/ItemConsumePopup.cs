/*
 * A popup that asks the player to spend two kinds of healing-coin items on a job. It shows a
 * description, the cost and, when time remains, a countdown. OnShow copies the parameter's
 * callbacks and values into fields and subscribes to Oscillator's per-second event. Each tick
 * lowers the remaining time, recomputes the cost from the time beyond the free allowance, and
 * colours the cost red when the coins held fall short. The popup closes once nothing is left to
 * pay. Confirm runs its callback when the coins cover the cost; otherwise it runs the shortfall
 * callback, closes and opens the monthly special store.
 */
using UnityEngine;
using System;
using System.Collections;
using UI;

public class ItemConsumePopup : Popup {

    public class Parameter : PopupParameter
    {
        public System.Action confirmButtonClickEvent;

        public Action confirmButtonGoldNotEnoughClickEvent;

        public string description;
        public long goldNum;
        public long lefttime;
        public int freetime;
        public double unitprice;
        public long jobId;
        public System.Action closeButtonCallbackEvent;
    }

    private Parameter param;
    private float goldnum;
    private long lefttime;
    private double unitprice;
    private int freeTime;
    private long jongId;
    System.Action onConfirmButtonClick;
    Action confirmButtonGoldNotEnoughClickEvent;
    System.Action onCloseButtonClick;

    [Serializable]
    protected class Panel{
		public UILabel LB_description;
		public UILabel LB_GOLDNUM;
		public UILabel LB_LEFTTIME;

		public UILabel freeLabel;

		public UISprite goldIcon;
		
		public Color normalColor = Color.white;
    }

	[SerializeField]
	Panel panel;

    public void OnCloseButtonClick()
    {
        if (onCloseButtonClick != null)
        {
            onCloseButtonClick();
        }
        // The subscription exists only when OnShow saw a positive lefttime, so the same test
        // guards the unsubscribe.
        if(param.lefttime > 0 && Oscillator.IsAvailable)
            Oscillator.Instance.secondEvent -= Instance_secondEvent;
        UIManager.inst.ClosePopup(ID, onClosed: null);		
	}

	public void OnButtonClick()
	{
        // Both coin items count together. For example, 3 of one and 2 of the other cover a cost of
        // 5.
        if (ItemBag.Instance.GetItemCount("item_alliance_1v1_healing_coin") + ItemBag.Instance.GetItemCount("item_alliance_1v1_healing_coin_permanent") >= goldnum)
        {
            if (onConfirmButtonClick != null)
            {
                onConfirmButtonClick();
            }
            UIManager.inst.ClosePopup(ID, onClosed: null);
        }
        else
        {
            if (confirmButtonGoldNotEnoughClickEvent != null)
            {
                confirmButtonGoldNotEnoughClickEvent();
            }
            OperationTrace.TraceClickGetMoreButton(name);
            // Runs the close callback and unsubscribes before the store dialog opens.
            OnCloseButtonClick();
            Utils.ShowMonthlySpecialStore(new IAPStoreMonthlySpecialDlg.Parameter()
            {
                groupId = null,
                enterSource = null,
                displayType = IAPStoreMonthlySpecialDlg.Parameter.DisplayType.Alliance1v1
            });
        }
	}

	void Instance_secondEvent (int obj)
	{
		this.lefttime--;
        // Only time beyond the free allowance costs coins. With lefttime 100 and freetime 30, 70
        // seconds are priced through CalculateCost; once lefttime drops to 30, localTime is 0 and
        // the popup closes.
        long localTime = lefttime - freeTime;
        if (localTime > 0)
        {
            Hashtable ht = new Hashtable();
            ht.Add("alliance1v1_hospital_heal_time", (int)localTime);
            this.goldnum = (float)ItemBag.CalculateCost(ht);

        }
        else
        {
            this.goldnum = 0;
            // Returns before any label is touched, because the popup is closing.
            UIManager.inst.ClosePopup(ID, onClosed: null);
            return;
        }

		panel.LB_GOLDNUM.text = ((int)this.goldnum).ToString();

        if (ItemBag.Instance.GetItemCount("item_alliance_1v1_healing_coin") + ItemBag.Instance.GetItemCount("item_alliance_1v1_healing_coin_permanent") >= goldnum)
        {
            this.panel.LB_GOLDNUM.color = this.panel.normalColor;
        }
        else
        {
            this.panel.LB_GOLDNUM.color = Color.red;
        }

		// A computed cost of zero swaps the number and icon for the free label.
		if (this.goldnum <= 0)
		{
			this.panel.freeLabel.gameObject.SetActive (true);
			if (this.panel.goldIcon != null) 
			{
				this.panel.goldIcon.gameObject.SetActive (false);
			}
			this.panel.LB_GOLDNUM.gameObject.SetActive (false);
		}

        if (localTime <= 0 && goldnum <= 0)
        {
            if (onCloseButtonClick != null)
            {
                onCloseButtonClick();
            }
            UIManager.inst.ClosePopup(ID, onClosed: null);
            return;
        }

		string timeString = Utils.FormatTime(this.lefttime,true,false,true);
	    // The NGUI colour tags wrap only the time string.
	    panel.LB_LEFTTIME.text = I2.Loc.ScriptLocalization.Get("id_time_remaining") + "[F57F00FF]" + timeString + "[-]";
	}

	public override void OnShow(UIControler.UIParameter orgParam)
	{
		base.OnShow(orgParam);	

		this.param = orgParam as Parameter;

        this.jongId = this.param.jobId;

		this.panel.LB_description.text = this.param.description;

        this.onConfirmButtonClick = this.param.confirmButtonClickEvent;

        this.confirmButtonGoldNotEnoughClickEvent = this.param.confirmButtonGoldNotEnoughClickEvent;

        // The long cost is kept in a float field so the tick handler can store the float result of
        // CalculateCost.
        this.goldnum = this.param.goldNum;
        this.panel.LB_GOLDNUM.text = this.param.goldNum.ToString();

        if (ItemBag.Instance.GetItemCount("item_alliance_1v1_healing_coin") + ItemBag.Instance.GetItemCount("item_alliance_1v1_healing_coin_permanent") >= goldnum)
        {
            this.panel.LB_GOLDNUM.color = this.panel.normalColor;
        }
        else
        {
            this.panel.LB_GOLDNUM.color = Color.red;
        }
        this.lefttime = this.param.lefttime;
		string timeString = Utils.FormatTime(this.lefttime,true,false,true);
		panel.LB_LEFTTIME.text = I2.Loc.ScriptLocalization.Get ("id_time_remaining", true) + "[F57F00FF]" + timeString + "[-]";

		this.onCloseButtonClick = this.param.closeButtonCallbackEvent;

		this.freeTime = this.param.freetime;

		this.unitprice = this.param.unitprice;

		this.panel.freeLabel.gameObject.SetActive (false);

        // The per-second countdown runs only for jobs with time left; otherwise the time label is
        // hidden and a zero cost shows as free at once.
        if (this.param.lefttime > 0)
        {
            Oscillator.Instance.secondEvent += Instance_secondEvent;
            panel.LB_LEFTTIME.gameObject.SetActive(true);
        }
        else
        {
            panel.LB_LEFTTIME.gameObject.SetActive(false);
			if (this.goldnum <= 0)
			{
				this.panel.freeLabel.gameObject.SetActive (true);
				if (this.panel.goldIcon != null) 
				{
					this.panel.goldIcon.gameObject.SetActive (false);
				}
				this.panel.LB_GOLDNUM.gameObject.SetActive (false);
			}
        }
	}

	public override void OnHide(UIControler.UIParameter orgParam)
	{
		base.OnHide(orgParam);
		if(onCloseButtonClick != null)
		{
			onCloseButtonClick();
		}
        // Uses the same guard as OnCloseButtonClick to remove the tick handler when the popup
        // hides.
        if(param.lefttime > 0 && Oscillator.IsAvailable)
            Oscillator.Instance.secondEvent -= Instance_secondEvent;
    }
}
