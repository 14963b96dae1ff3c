/*
 * Popup showing kingdom war occupation ranking for one kingdom, split into a top view and a bottom
 * view that share the same rank data. OnShow requests rank data asynchronously and renders at once
 * with whatever _rankData holds, which is null on first open or the last loaded data. When the
 * callback arrives, it replaces the data and renders again. A per-second tick counts down the war
 * time left. OnHide clears _shown so late callbacks are ignored, hides both views and
 * unsubscribes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using UI;

public class KingdomWarRankPopup : Popup
{
    public class Parameter : PopupParameter
    {
        public long kingdomId;
    }

    [SerializeField] KingdomWarRankTopView _topView;
    [SerializeField] KingdomWarRankBottomView _bottomView;
    [SerializeField] GameObject _objContent;
    [SerializeField] GameObject _objNoContent;
    [SerializeField] UILabel _labelWinTips;
    [SerializeField] UILabel _labelTimeTips;
    [SerializeField] UILabel _labelRankTips;

    WonderUtils.WonderWarOccupyTimeRankData _rankData;

    long _kingdomId;
    long _timer;
    bool _shown;

    Dictionary<string, string> _keyParam = new Dictionary<string, string>();

    void Start()
    {
        UIViewport vp = gameObject.GetComponentInChildren<UIViewport>();
        if (null != vp)
        {
            // Points the viewport at the UI 2D camera.
            vp.sourceCamera = UIManager.inst.ui2DCamera;
        }
    }

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        Parameter param = orgParam as Parameter;
        // Without a Parameter, the previous _kingdomId is requested again.
        if(param != null)
        {
            _kingdomId = param.kingdomId;
        }

        _timer = 0;
        _shown = true;
        WonderUtils.LoadWonderWarOccupyTimeRank(_kingdomId, (bool ret, object data)=>
        {
            // The null check covers a destroyed component, and _shown drops a reply that arrives
            // after the popup was hidden.
            if(ret && null != this && _shown)
            {
                _rankData = new WonderUtils.WonderWarOccupyTimeRankData(data as Hashtable);
                UpdateUI();
            }
        });

        AddEventHandler();
        // This render runs before the reply, showing either the old data or the no-content state.
        UpdateUI();
        OnSecond(0);
    }

    public override void OnHide(UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);
        _shown = false;

        _topView.Hide();
        _bottomView.Hide();

        RemoveEventHandler();
    }

    public void OnCloseClick()
    {
        UIManager.inst.ClosePopup(ID);
    }

	private void AddEventHandler()
	{
		Oscillator.Instance.secondEvent += this.OnSecond;
	}
	
	private void RemoveEventHandler()
	{
		Oscillator.Instance.secondEvent -= this.OnSecond;
	}

	private void UpdateUI()
	{
        _topView.Show(_rankData);
        _bottomView.Show(_rankData);
        
        _objContent.SetActive(_rankData != null && _rankData.occupyAllianceRankData.Count > 0);
        // Exactly one of content and no-content is active: content needs data with at least one
        // ranked alliance.
        _objNoContent.SetActive(_rankData == null || !(_rankData.occupyAllianceRankData.Count > 0));

        double maxWinTime = ConfigManager.inst.DB_GameConfig.GetDoubleValue("legend_excalibur_war_king_duration", 0.0);
        // A local dictionary, separate from the _keyParam field that OnSecond reuses.
        Dictionary<string, string> _keyParam = new Dictionary<string, string>();
        // Seconds converted to hours with one decimal and a trailing ".0" dropped: 7200 gives "2",
        // 5400 gives "1.5".
        _keyParam.Add("0", string.Format("{0:N1}", maxWinTime / 3600d).Replace(".0", string.Empty));
        _labelWinTips.text = I2.Loc.ScriptLocalization.GetWithPara("throne_battle_winning_condition", _keyParam);

        if (_rankData != null && _rankData.underWar)
        {
            _labelRankTips.text = Utils.XLAT("throne_occupy_rank");
        }
        else
        {
            _labelRankTips.text = Utils.XLAT("throne_occupy_last_rank");
        }
	}

	private void OnSecond(int time)
	{
        if(_rankData == null)
        {
            _labelTimeTips.text = string.Empty;
            return;
        }

        _keyParam.Clear();
	    // Shows leftTime minus ticks counted since OnShow; _timer increments after use, so the
	    // first call shows leftTime itself (60, then 59, 58...). _timer is not reset when data
	    // arrives later.
	    _keyParam.Add("0", Utils.FormatTime(_rankData.leftTime - _timer++, true, false, true));
        if (_rankData.underWar)
        {
            _labelTimeTips.text = I2.Loc.ScriptLocalization.GetWithPara("throne_invasion_end_in", _keyParam);
        }
        else
        {
            _labelTimeTips.text = string.Empty;
        }
    }
}
