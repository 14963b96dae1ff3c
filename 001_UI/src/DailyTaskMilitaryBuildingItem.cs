/*
 * Shows one military-building row of the daily task popup from a MilitaryBuildingItemVO and keeps
 * it live while a job runs. SetData picks a widget layout for the VO's state. For the job-driven
 * states (BUILDING, UPGRADING, TROOPS_UPGRADING, TRAINING) it subscribes a per-second handler to
 * Oscillator and a job-removal handler to JobManager, then calls the per-second handler once with
 * 0 so the row is filled before the first tick. When the tracked job is removed, the matching
 * removal handler unsubscribes its pair and calls the refresh callback given to SetData. Dispose
 * drops all subscriptions, and OnClickButton closes the popup, routes to the building by state and
 * logs the click.
 */
using System;
using UI;
using UnityEngine;

public class DailyTaskMilitaryBuildingItem : MonoBehaviour
{
	public UILabel nameLabel;
	public UILabel descLabel;
	public UIButton button;
	public UILabel btnLabel;
	public GameObject duigouObj;
	public UIButton buildBtn;
	public UILabel stateLabel;
	public UISlider slider;
	public UIAlphaFade alphaFade;
	/// <summary>
	/// Alternation state for the UPGRADING description: the flag picks target-level text or
	/// remaining time, and the counter counts calls since the last flip. SetData resets them to
	/// true and 1 before its first call.
	/// </summary>
	private bool _showLevelOrTime = true;
	private int _showLevelOrTimeCount = 0;
	/// <summary>
	/// Same alternation as the level/time pair, but for the TRAINING and TROOPS_UPGRADING
	/// description: troop name and amount or remaining time.
	/// </summary>
	private bool _showTroopsOrTime = true;
	private int _showTroopsOrTimeCount = 0;
	private MilitaryBuildingItemVO _dataVO;
	/// <summary>
	/// Supplied by the owner in SetData and called with this item and its VO when the tracked job
	/// is removed, so the owner decides how to rebuild the row.
	/// </summary>
	private Action<DailyTaskMilitaryBuildingItem, MilitaryBuildingItemVO> _refreshItem;

	/// <summary>
	/// Removes all three per-second and all three job-removal handlers whatever the current state.
	/// Removing a delegate that was never added is a no-op for C# events, so this is correct for
	/// every state. Oscillator is only touched when IsAvailable is true.
	/// </summary>
	public void Dispose()
	{
		if (Oscillator.IsAvailable)
		{
			Oscillator.Instance.secondEvent -= OnSecond_Building;
			Oscillator.Instance.secondEvent -= OnSecond_Upgrading;
			Oscillator.Instance.secondEvent -= OnSecond_Training;
		}
		JobManager.Instance.OnJobRemove -= OnJobRemove_Building;
		JobManager.Instance.OnJobRemove -= OnJobRemove_Upgrading;
		JobManager.Instance.OnJobRemove -= OnJobRemove_Training;
	}

	public void SetData(MilitaryBuildingItemVO dataVO, Action<DailyTaskMilitaryBuildingItem, MilitaryBuildingItemVO> refresh)
	{
		this._dataVO = dataVO;
		this._refreshItem = refresh;

		nameLabel.text = Utils.XLAT(dataVO.buildingInfo.Type + "_name");
		// Hidden up front so that only the TRAINED branch shows it.
		NGUITools.SetActive(duigouObj, false);

		// Each branch sets the visibility of the same four widgets: button, stateLabel, slider and
		// buildBtn. NONE falls to default and changes none of them.
		switch (dataVO.state)
		{
		case MilitaryBuildingItemVO.State.LOCKING:
			// For LOCKING the VO's level holds the required value of the first requirement, which
			// is formatted into the text.
			descLabel.text = string.Format(Utils.XLAT("tutorial_daily_deed_stronghold_level_unlock"), dataVO.level);
			descLabel.color = new Color(0.3019608f, 0.09411765f, 0.09803922f);

            NGUITools.SetActive(button.gameObject, false);
			NGUITools.SetActive(stateLabel.gameObject, false);
			NGUITools.SetActive(slider.gameObject, false);
			NGUITools.SetActive(buildBtn.gameObject, false);
			break;
		case MilitaryBuildingItemVO.State.UNLOCK:
			descLabel.text = Utils.XLAT("tutorial_daily_deed_can_build");
			descLabel.color = new Color(0.3019608f, 0.09411765f, 0.09803922f);

			NGUITools.SetActive(button.gameObject, false);
			NGUITools.SetActive(stateLabel.gameObject, false);
			NGUITools.SetActive(slider.gameObject, false);
			NGUITools.SetActive(buildBtn.gameObject, true);
			break;
		// BUILDING leaves descLabel.text to OnSecond_Building, which writes the remaining time
		// each second.
		case MilitaryBuildingItemVO.State.BUILDING:
			descLabel.color = Color.white;
			stateLabel.text = Utils.XLAT("tutorial_daily_deed_building");
			
			NGUITools.SetActive(button.gameObject, false);
			NGUITools.SetActive(stateLabel.gameObject, true);
			NGUITools.SetActive(slider.gameObject, true);
			NGUITools.SetActive(buildBtn.gameObject, false);

			JobManager.Instance.OnJobRemove += OnJobRemove_Building;
			Oscillator.Instance.secondEvent += OnSecond_Building;
			// Calling with 0 fills the slider and text now instead of one second later. The
			// timestamp argument is not read.
			OnSecond_Building(0);
			break;
		case MilitaryBuildingItemVO.State.IDLE:
			descLabel.text = Utils.XLAT("tutorial_daily_deed_idle");
			descLabel.color = Color.green; 
			btnLabel.text = Utils.XLAT("tutorial_daily_deed_go_to_button");
			
			NGUITools.SetActive(button.gameObject, true);
			NGUITools.SetActive(stateLabel.gameObject, false);
			NGUITools.SetActive(slider.gameObject, false);
			NGUITools.SetActive(buildBtn.gameObject, false);
			break;
		case MilitaryBuildingItemVO.State.UPGRADING:
			descLabel.color = Color.white;
			stateLabel.text = Utils.XLAT("tutorial_daily_deed_upgrading");
			
			NGUITools.SetActive(button.gameObject, false);
			NGUITools.SetActive(stateLabel.gameObject, true);
			NGUITools.SetActive(slider.gameObject, true);
			NGUITools.SetActive(buildBtn.gameObject, false);

			// Trace from here: the first call shows level text and the count becomes 2. The next
			// tick shows level text and the count becomes 3. The following tick shows level text,
			// the count reaches 4, the flag flips and the count resets to 0. From then on each
			// phase lasts four calls.
			_showLevelOrTime = true;
			_showLevelOrTimeCount = 1;

			JobManager.Instance.OnJobRemove += OnJobRemove_Upgrading;
			Oscillator.Instance.secondEvent += OnSecond_Upgrading; 
			OnSecond_Upgrading(0);
			// The fade started here is ended with EndFade in the matching job-removal handler.
			alphaFade.StartFade(1f, 1f, 0.1f, 2f);
			
			break;
		// TROOPS_UPGRADING uses the training handlers, so it shows troop name and amount. Only its
		// stateLabel key differs from TRAINING.
		case MilitaryBuildingItemVO.State.TROOPS_UPGRADING:
			descLabel.color = Color.white;
			stateLabel.text = Utils.XLAT("tutorial_daily_deed_upgrading");
			
			NGUITools.SetActive(button.gameObject, false);
			NGUITools.SetActive(stateLabel.gameObject, true);
			NGUITools.SetActive(slider.gameObject, true);
			NGUITools.SetActive(buildBtn.gameObject, false);
			
			_showTroopsOrTime = true;
			_showTroopsOrTimeCount = 1;
			
			JobManager.Instance.OnJobRemove += OnJobRemove_Training;
			Oscillator.Instance.secondEvent += OnSecond_Training; 
			OnSecond_Training(0);
			alphaFade.StartFade(1f, 1f, 0.1f, 2f);
			break;
		case MilitaryBuildingItemVO.State.TRAINING:
			descLabel.color = Color.white;
			stateLabel.text = Utils.XLAT("tutorial_daily_deed_training");
			
			NGUITools.SetActive(button.gameObject, false);
			NGUITools.SetActive(stateLabel.gameObject, true);
			NGUITools.SetActive(slider.gameObject, true);
			NGUITools.SetActive(buildBtn.gameObject, false);
			
			_showTroopsOrTime = true;
			_showTroopsOrTimeCount = 1;
			
			JobManager.Instance.OnJobRemove += OnJobRemove_Training;
			Oscillator.Instance.secondEvent += OnSecond_Training; 
			OnSecond_Training(0);
			alphaFade.StartFade(1f, 1f, 0.1f, 2f);
			break;
		// The finished state shows duigouObj and the action button. Its click is handled by the
		// TRAINED case of OnClickButton.
		case MilitaryBuildingItemVO.State.TRAINED:
			descLabel.text = Utils.XLAT("tutorial_daily_deed_trained");
			descLabel.color = Color.green; 
			NGUITools.SetActive(duigouObj, true);
			btnLabel.text = Utils.XLAT("tutorial_daily_deed_call_up_button");
			
			NGUITools.SetActive(button.gameObject, true);
			NGUITools.SetActive(stateLabel.gameObject, false);
			NGUITools.SetActive(slider.gameObject, false);
			NGUITools.SetActive(buildBtn.gameObject, false);
			break;
		default:
			break;
		}
		
	}
	
	/// <summary>
	/// JobManager raises this for every removed job, so the ID comparison filters for the job held
	/// in the VO. Both handlers are unsubscribed before the refresh callback runs. If that callback
	/// calls SetData again, the row ends up with a single subscription.
	/// </summary>
	private void OnJobRemove_Building(long jobID)
	{
		if (_dataVO.jobHandle != null && _dataVO.jobHandle.GetJobID() == jobID)
		{
			if (Oscillator.IsAvailable)
			{
				Oscillator.Instance.secondEvent -= OnSecond_Building;
			}
			JobManager.Instance.OnJobRemove -= OnJobRemove_Building;

            if (_refreshItem != null)
			{
				_refreshItem(this ,_dataVO);
			}
		}
	}
	private void OnSecond_Building(int timestamp)
	{ 
		JobHandle job = _dataVO.jobHandle;
		// The cast gives float division. For example, Duration 100 and LeftTime 25 give 1 - 0.25 =
		// 0.75.
		slider.value = 1 - (float)job.LeftTime() / job.Duration();
		
		// Once LeftTime goes negative the label keeps its last text, while the slider is still
		// updated.
		if (job.LeftTime() >= 0)
		{
			descLabel.text = Utils.ConvertSecsToString(job.LeftTime()); 
		}
	}
	
	
	private void OnJobRemove_Upgrading(long jobID)
	{
		if (_dataVO.jobHandle != null && _dataVO.jobHandle.GetJobID() == jobID)
		{
			if (Oscillator.IsAvailable)
			{
				Oscillator.Instance.secondEvent -= OnSecond_Upgrading;
			}
			JobManager.Instance.OnJobRemove -= OnJobRemove_Upgrading;

			alphaFade.EndFade(1f);

			if (_refreshItem != null)
			{
				_refreshItem(this ,_dataVO);
			}
		}
	}
	/// <summary>
	/// Updates the progress bar like OnSecond_Building. While time remains, it alternates the
	/// description between the target level and the remaining time using _showLevelOrTime, flipping
	/// after the counter reaches 4.
	/// </summary>
	private void OnSecond_Upgrading(int timestamp)
	{ 
		JobHandle job = _dataVO.jobHandle;
		slider.value = 1 - (float)job.LeftTime() / job.Duration();
		
		if (job.LeftTime() >= 0)
		{
			if (_showLevelOrTime)
			{
				// The VO's level here is the upgrade target, building level + 1, set by
				// MilitaryBuildingItemVO.
				descLabel.text = string.Format(Utils.XLAT("tutorial_daily_deed_upgrade_to"), _dataVO.level);
			}
			else
			{
				descLabel.text = Utils.ConvertSecsToString(job.LeftTime());
			}
			
			_showLevelOrTimeCount += 1;
			if (_showLevelOrTimeCount >= 4)
			{
				_showLevelOrTime = !_showLevelOrTime;
				_showLevelOrTimeCount = 0;
			}
		}
	}
	
	private void OnJobRemove_Training(long jobID)
	{
		if (_dataVO.jobHandle != null && _dataVO.jobHandle.GetJobID() == jobID)
		{
			if (Oscillator.IsAvailable)
			{
				Oscillator.Instance.secondEvent -= OnSecond_Training;
			}
			JobManager.Instance.OnJobRemove -= OnJobRemove_Training;
			
			alphaFade.EndFade(1f);
			
			if (_refreshItem != null)
			{
				_refreshItem(this ,_dataVO);
			}
		}
	}
	/// <summary>
	/// Same progress and alternation scheme as OnSecond_Upgrading, but the non-time text is the
	/// troop name and count from the VO.
	/// </summary>
	private void OnSecond_Training(int timestamp)
	{ 
		JobHandle job = _dataVO.jobHandle;
		slider.value = 1 - (float)job.LeftTime() / job.Duration();
		
		if (job.LeftTime() >= 0)
		{
			if (_showTroopsOrTime)
			{
				// The format receives traingName as the first argument and amount as the second.
				// The format string is taken from I2.Loc, not from Utils.XLAT.
				descLabel.text = string.Format(I2.Loc.ScriptLocalization.Get("tutorial_daily_deed_troops_in_training"), _dataVO.traingName, _dataVO.amount);
			}
			else
			{
				descLabel.text = Utils.ConvertSecsToString(job.LeftTime());
			}
			
			_showTroopsOrTimeCount += 1;
			if (_showTroopsOrTimeCount >= 4)
			{
				_showTroopsOrTime = !_showTroopsOrTime;
				_showTroopsOrTimeCount = 0;
			}
		}
	}
	
	/// <summary>
	/// Closes the popup through DailyTaskManager first, then acts only for UNLOCK, IDLE and
	/// TRAINED. Every other state leaves traceStatus at -1, so nothing is routed or logged.
	/// </summary>
	public void OnClickButton()
	{
		DailyTaskManager.Instance.FireCloseDailyTaskPopupEvent();

        int traceStatus = -1;
        string cmd = null;
		switch (_dataVO.state)
		{
		case MilitaryBuildingItemVO.State.UNLOCK:
            // Builds a JSON command by concatenation: classname LPFocusPlot, and content that is
            // itself an escaped JSON string carrying zone and the building type.
            // LinkerHub.Distribute then dispatches it.
            cmd = "{\"classname\":\"LPFocusPlot\",\"content\":\"{\\\"zone\\\":\\\"2\\\",\\\"buildingType\\\":\\\""+_dataVO.buildingInfo.Type+"\\\"}\"}";
			LinkerHub.Instance.Distribute(cmd);
            traceStatus = 0;
			break;
		case MilitaryBuildingItemVO.State.IDLE:
			LinkerHub.Instance.FocusBuildingAndOpenCircle(_dataVO.buildingItem);
			traceStatus = 1;
			break;
		case MilitaryBuildingItemVO.State.TRAINED:
            cmd = "{\"classname\":\"LPFocusBuilding\",\"content\":\"{\\\"buildingType\\\":\\\""+_dataVO.buildingInfo.Type+"\\\"}\"}";
			LinkerHub.Instance.Distribute(cmd);
			traceStatus = 2;
			break;
		default:
			break;
		}

        // Maps the building type to a trace code: barracks 1, stables 2, range 3, workshop 4,
        // anything else 0. For example, TRAINED on stables logs TraceClick("MilitaryBuilding", 2,
        // 2).
        if (traceStatus != -1)
        {
            int buttonType = 0;
            switch (_dataVO.buildingInfo.Type)
            {
                case "barracks":
                    buttonType = 1;
                    break;
                case "stables":
                    buttonType = 2;
                    break;
                case "range":
                    buttonType = 3;
                    break;
                case "workshop":
                    buttonType = 4;
                    break;
            }
            DailyTaskManager.Instance.TraceClick("MilitaryBuilding", buttonType, traceStatus);
        }
	}
}
