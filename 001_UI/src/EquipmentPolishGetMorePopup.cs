/*
 * Popup that shows how many of a polish material the player owns against the amount needed, and
 * lists places to get more. Each source row's "GoToHandler" button sends the player to an IAP
 * package or an activity based on the source's type and id. For the fortune herald activity it
 * sends a request and waits for the manager's response event before closing and opening that
 * dialog. The event subscription is added in OnOpen and removed in OnClose, so a late response
 * cannot act on a closed popup.
 */
using UnityEngine;
using System.Collections.Generic;
using DB;
using UI;

public class EquipmentPolishGetMorePopup : Popup
{
	public UITexture _itemIcon;
	public UITexture _itemFrame;
	public UILabel _itemName;
	public UILabel _requirement;

	public GameObject _template;
	public UIScrollView _scrollView;
	public UIGrid _grid;

	public UILabel _noSources;
    
    public class Parameter : Popup.PopupParameter
    {
		public long consumeCount;
		public long ownedCount;
		public long itemID;
		public List<EquipmentSourceItemRenderData> datas;
		public EquipmentPolishMainDlg.PolishType polishType;
    }

	private Parameter _parameter;

    public override void OnOpen(UIControler.UIParameter orgParam = null)
	{
		base.OnOpen(orgParam);
		_parameter = orgParam as Parameter;
		_template.SetActive (false);
        FortuneHeraldManager.Instance.OnResponseGetActivityInfo += OnResponseGetActivityInfo;
        UpdateUI ();
	}

	public override void OnClose (UIControler.UIParameter orgParam)
	{
        FortuneHeraldManager.Instance.OnResponseGetActivityInfo -= OnResponseGetActivityInfo;
        Dispose ();
		base.OnClose (orgParam);
	}

	private void UpdateUI()
	{
		UpdateItemInfo ();

		// A null or empty source list shows the "no sources" label and builds no rows.
		if (_parameter.datas == null || _parameter.datas.Count == 0) {
			_noSources.gameObject.SetActive(true);
			_noSources.text = Utils.XLAT("enchantment_no_gain_origin");
		} else {
			_noSources.gameObject.SetActive(false);
			UpdateResources();	
		}

	}

    private TemplateAutoGenerator _generator;
    /// <summary>
    /// Rows are generated from the hidden template, and the GoToHandler event from any row comes to
    /// OnButtonClicked with the row index and its data.
    /// </summary>
    private void UpdateResources()
    {
        _generator = new TemplateAutoGenerator(_scrollView, _grid, _template, null);
		_generator.Set (_parameter.datas);
        _generator.AddEvent("GoToHandler", OnButtonClicked);
    }

    /// <summary>
    /// Does nothing unless both the row and its data have the expected types. Source types other
    /// than "iap_package" and "activity" are ignored and leave the popup open.
    /// </summary>
    private void OnButtonClicked(int index, object data)
    {
        var item = _generator.GetSlotByIndex(index) as EquipmentSourceItemRender;
        var itemData = data as EquipmentSourceItemRenderData;
        if (null != item && itemData != null)
        {
            switch (itemData.SourceInfo.sourceType)
            {
                case "iap_package":
                    // sourceID is used as a package group id; when no package is found, a
                    // three-second toast is shown instead.
                    var package = Utils.GetIapPackageByGroupId(itemData.SourceInfo.sourceID);
                    if (package != null)
                    {
                        var parameter = new IAPRecommendedPackageDialog.Parameter();
                        parameter.isFromFirstLoading = false;
                        parameter.package = package;
                        parameter.fixPackage = true;
                        if (parameter.package != null)
                        {
                            UIManager.inst.OpenDlg("IAP/IAPRecommendedPackageDialog", (UIControler.UIParameter)parameter);
                        }
                    }
                    else
                    {
						UIManager.inst.toast.Show(Utils.XLAT("toast_enchantment_cannot_go"), null, 3);
                    }
                    // Closes in both outcomes of the package lookup.
                    UIManager.inst.ClosePopup(this.ID, null);
                    break;
                case "activity":
                    GoToActivityByActivityType(itemData.SourceInfo.sourceID);
                    break;
            }
        }
    }

    private void GoToActivityByActivityType(string activityType)
    {
        switch (activityType)
        {
            case "fortune_herald":
                // When the activity data is present, the request is sent and the early return
                // keeps the popup open. The response handler closes it later.
                if (!ActivityManager.Instance.fortuneHeraldData.IsEmpty())
                {
                    FortuneHeraldManager.Instance.SendRequestGetActivityInfo();
                    return;
                }
                else
                {
					UI.UIManager.inst.toast.Show(Utils.XLAT("toast_event_not_open"));
                }
                break;
            case "fate_seal":
                if (DestinySealManager.Instance.ShowDestinySeal())
                {
                    UI.UIManager.inst.OpenDlg("Activity/DestinySealMainDialog", (UIControler.UIParameter)null);
                }
                else
                {
					UI.UIManager.inst.toast.Show(Utils.XLAT("toast_event_not_open"));                
                }
                break;
            case "diy":
                if (LotteryDiyPayload.Instance.CanLotteryShow())
                {
                    LotteryDiyPayload.Instance.ShowFirstLotteryScene();
                }
                else
                {
					UI.UIManager.inst.toast.Show(Utils.XLAT("toast_event_not_open"));
                }
                break;
            case "pay_rebate_14_stage":
                if (RebateByRechargePayload.Instance.CanShowRebateHUD || RebateByRechargePayload.Instance.CanCollectTotalCount > 0)
                {
                    UI.UIManager.inst.OpenDlg("Rebate/RebateByRechargeDlg", (UIControler.UIParameter)null);
                }
                else
                {
					UI.UIManager.inst.toast.Show(Utils.XLAT("toast_event_not_open"));
                }
                break;
            default:
                break; 
        }
        // Every other activity branch closes the popup, including unknown types. When the fortune_herald
        // request is sent, the popup stays open until OnResponseGetActivityInfo closes it.
        UI.UIManager.inst.ClosePopup(this.ID, null);
    }

    /// <summary>
    /// The response values are not used; the event only triggers the switch from this popup to the
    /// fortune herald dialog.
    /// </summary>
    private void OnResponseGetActivityInfo(long arg1, long arg2, long arg3, string arg4, long arg5)
    {
        UI.UIManager.inst.ClosePopup(ID, null);
        UI.UIManager.inst.OpenDlg("FortuneHerald/SecretTerritoryDlg", null, true, true, true);
    }

    private void UpdateItemInfo()
	{
		// When the item has no config entry, the name, icon and count labels are all left as they
		// are.
		var itemData = ConfigManager.inst.DB_Items.GetItem (_parameter.itemID);
		if(itemData != null)
		{			
			_itemName.text = itemData.LocName;
			BuilderFactory.Instance.HandyBuild (_itemIcon, itemData.ImagePath, null);
            Utils.SetItemBackground(_itemFrame, _parameter.itemID);
            string ownValue = _parameter.ownedCount.ToString();
			// The owned count turns red when it is short; for example, 3 owned against 10 needed
			// shows a red 3 followed by /10.
			if(_parameter.ownedCount < _parameter.consumeCount)
			{
				ownValue = string.Format("[FB1506]{0}[-]", _parameter.ownedCount);
			}
			_requirement.text = string.Format("{0}/{1}", ownValue, _parameter.consumeCount.ToString());
		}	
	}
	
	public void OnClickHandler()
	{
		Utils.ShowItemTip(_parameter.itemID, _itemFrame.transform);
	}

	public void OnReleaseHandler()
	{
		Utils.StopShowItemTip();
	}

	/// <summary>
	/// Pressing starts a delayed tip on the item frame, a click shows it at once, and releasing
	/// hides it.
	/// </summary>
	public void OnPressHandler()
	{
		Utils.DelayShowTip(_parameter.itemID, _itemFrame.transform, 0, 0, 0);
	}

    public void OnCloseBtnClicked()
    {
        UIManager.inst.ClosePopup(ID, null);
    }

	/// <summary>
	/// Removes the GoToHandler event after clearing the rows; if UpdateResources never ran, there
	/// is nothing to clean up.
	/// </summary>
	private void Dispose()
	{
		if(_generator != null)
		{
			_generator.Clear();
            _generator.RemoveEvent("GoToHandler");
		}
	}
}
