/*
 * Popup listing the cards of one lucky card pool, built into a grid by a TemplateAutoGenerator
 * from the pool's card list. OnOpen reads the share flag and pool from its parameter, and OnClose
 * clears the generated items. The single button closes the popup, then either opens the lucky card
 * dialog (if opened from a share) or opens the share popup.
 */
using UnityEngine;
using DB;
using UI;

public class LuckyCardHistoryPopup : Popup
{
    public class Parameter : PopupParameter
    {
        public bool isFromShare;
        public DB.IapLuckyCardData.PoolData poolData;
    }


	[SerializeField]
	private UILabel _labelButton;

    [SerializeField]
    private GameObject _objItemPrefab;
    [SerializeField]
    private UIGrid _grid;

    private TemplateAutoGenerator _autoGenerator;

    private bool _isFromShare;
    private IapLuckyCardData.PoolData _poolData;

    public override void OnOpen(UIControler.UIParameter orgParam)
    {
        base.OnOpen(orgParam);

        // A parameter of another type leaves the share flag and pool from an earlier opening on
        // this instance.
        Parameter parameter = orgParam as Parameter;
        if (parameter != null)
        {
            _isFromShare = parameter.isFromShare;
            _poolData = parameter.poolData;
        }
        
        UpdateUI(_poolData);
        UpdateMainUI();
    }

    public override void OnClose(UIControler.UIParameter orgParam)
    {
        base.OnClose(orgParam);
        ClearData();
    }

    public void OnCloseClick()
    {
        UIManager.inst.ClosePopup(ID);
    }


	public void OnButtonClick()
	{
		// The popup closes before the next UI opens.
		OnCloseClick();
		if (_isFromShare)
		{
			// An activity that has closed shows a toast instead of the dialog.
			if (LuckyCardManager.Instance.IsActivityOpen)
			{
				UIManager.inst.OpenDlg("LuckyCard/LuckyCardDlg", on_complete: null, group: true, open_top_popup: true, destroy_popups: true);
			}
			else
			{
               UIManager.inst.toast.Show(Utils.XLAT("toast_event_end_title"), null, 3,true);
			}
		}
		else 
		{
            UIManager.inst.OpenPopup("LuckyCard/LuckyCardSharePopup", on_complete: null);
		}
	}

    private void ClearData()
    {
        if (_autoGenerator != null)
        {
            _autoGenerator.Clear();
        }
    }

    private void UpdateUI(IapLuckyCardData.PoolData poolData)
    {
        ClearData();

        // A null pool leaves the grid empty after clearing.
        if (poolData == null)
        {
            return;
        }

        // A new generator is built on each update; the previous one was cleared just above.
        _autoGenerator = new TemplateAutoGenerator(null, _grid, _objItemPrefab, this.gameObject);
        _autoGenerator.Set(poolData.CardDataList);
    }

    private void UpdateMainUI()
    {
		if (_isFromShare) 
		{
			_labelButton.text = Utils.XLAT ("fate_casino_try_button");
		} 
		else 
		{
			_labelButton.text = Utils.XLAT ("fate_casino_share_button");
		}
	}
}
