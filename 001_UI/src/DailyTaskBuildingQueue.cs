/*
 * Shows the progress of two building queues in the daily task popup. SetData reads construction
 * and deconstruction jobs from JobManager, StartJob assigns each job to builder 1 or 2 by its
 * queue tag, and RefreshBuilderView draws each builder from its state. A busy builder subscribes
 * to the once-a-second Oscillator event so UpdateUI can redraw its slider and label, and to
 * JobManager's job-removal event so Finish can return it to idle. Builder 2 also follows the
 * extra-queue job, and offers a hire button once that job is gone. Dispose detaches all six
 * handlers.
 */
using UnityEngine;
using System.Collections;
using DB;
using System.Collections.Generic;
using I2.Loc;

public class DailyTaskBuildingQueue : MonoBehaviour {
    /// <summary>
    /// Builder 2 uses NONE when an extra-queue job exists but nothing is being built, IDLE when
    /// that job is absent, and BUSY while it builds. Builder 1 uses only IDLE and BUSY.
    /// </summary>
    public enum State
    {
        NONE,
        IDLE,
        BUSY,
        FREE,
    }

    [Header("Builder1")]
    public UILabel descLabel1;
    public UIAlphaFade alphaFade1;
    public UILabel buildingLabel1;
    public UISlider slider1;
    public UIButton gotoBtn1;

    [Header("Builder2")]
    public UILabel descLabel2;
    public UIAlphaFade alphaFade2;
    public UILabel buildingLabel2;
    public UISlider slider2;
    public UIButton gotoBtn2;
    public UIButton hireBtn2;

    private State _builder1State = State.IDLE;
    private JobHandle _builder1JobHandle = null;
    private bool _showBuilding1Name = true;
    /// <summary>
    /// Counts seconds toward the swap between showing the building name and the remaining time.
    /// UpdateUI swaps the display when the count reaches 4.
    /// </summary>
    private int _showDescLabel1Time = 0;
    private string _building1Name = null;

    private State _builder2State = State.IDLE;
    private JobHandle _builder2JobHandle;
    private bool _showBuilding2Name = true;
    private int _showDescLabel2Time = 0;
    private string _building2Name = null;

    /// <summary>
    /// Cached on the first go-to click and reused on later clicks; the lookup runs again only while
    /// no dialog has been found.
    /// </summary>
    protected QuestTipDlg _questTipDlg = null;

    public void Init()
    {
        SetData();
    }

    /// <summary>
    /// Removing a handler that was never added does nothing in C#, so every handler can be removed
    /// whatever state each builder is in. The Oscillator handlers are removed only while the
    /// oscillator still exists.
    /// </summary>
    public void Dispose()
    {
        JobManager.Instance.OnJobRemove -= OnJobRemove1;
        JobManager.Instance.OnJobRemove -= OnJobRemove2;
        JobManager.Instance.OnJobRemove -= OnJobRemove2StateNone;
        if (Oscillator.IsAvailable)
        {
            Oscillator.Instance.secondEvent -= OnSecond1;
            Oscillator.Instance.secondEvent -= OnSecond2;
            Oscillator.Instance.secondEvent -= OnSecond2StateNone;
        }
    }

    /// <summary>
    /// Jobs must be assigned before either view is refreshed, because RefreshBuilderView only reads
    /// the state fields that StartJob sets. If several jobs share a queue, the last one enumerated
    /// wins.
    /// </summary>
    private void SetData()
    {
        Dictionary<long, JobHandle> builder1List = JobManager.Instance.GetJobDictByClass(JobEvent.JOB_BUILDING_CONSTRUCTION);
        Dictionary<long, JobHandle> builder2List = JobManager.Instance.GetJobDictByClass(JobEvent.JOB_BUILDING_DECONSTRUCTION);

        if (builder1List != null)
        {
            foreach (var v in builder1List)
            {
                StartJob(v.Value);
            }
        }

        if (builder2List != null)
        {
            foreach (var v in builder2List)
            {
                StartJob(v.Value);
            }
        }

        RefreshBuilderView(1);

        // Only an idle builder 2 is checked for the extra-queue job. A builder already busy from
        // StartJob keeps its BUSY state.
        if (_builder2State == State.IDLE)
        {
            SetBuilder2StateNone();
        }
        RefreshBuilderView(2);
    }

    /// <summary>
    /// Leaves the state untouched when no extra-queue job exists, so the caller must set IDLE
    /// first. Finish(2) does this.
    /// </summary>
    private void SetBuilder2StateNone()
    {
        _builder2JobHandle = JobManager.Instance.GetSingleJobByClass(JobEvent.JOB_ONE_MORE_BUILD_QUEUE);
        if (_builder2JobHandle != null)
        {
            _builder2State = State.NONE;
        }
    }

    /// <summary>
    /// A job whose data is not a Hashtable is ignored. A "queue" value of "free" goes to builder 1,
    /// and any other value goes to builder 2.
    /// </summary>
    private void StartJob(JobHandle handle)
    {
        Hashtable data = handle.Data as Hashtable;
        if (data != null)
        {
            if (data["queue"].ToString() == "free")
            {
                _builder1JobHandle = handle;
                _builder1State = State.BUSY;
            }
            else
            {
                _builder2JobHandle = handle;
                _builder2State = State.BUSY;
            }
        }
    }

    /// <summary>
    /// Each BUSY refresh adds its handlers again, so every BUSY entry must be paired with a Finish
    /// call, which removes them.
    /// </summary>
    private void RefreshBuilderView(int builder)
    {
        if (builder == 1)
        {
            switch (_builder1State)
            {
                case State.IDLE:
                    descLabel1.text = Utils.XLAT("tutorial_daily_deed_idle");
                    descLabel1.color = new Color(0.3019608f, 0.09411765f, 0.09803922f, 1);
                    NGUITools.SetActive(slider1.gameObject, false);
                    NGUITools.SetActive(buildingLabel1.gameObject, false);
                    NGUITools.SetActive(gotoBtn1.gameObject, true);
                    break;
                case State.BUSY:
                    _building1Name = GetBuildingName(_builder1JobHandle);
                    descLabel1.color = Color.white;
                    NGUITools.SetActive(slider1.gameObject, true);
                    NGUITools.SetActive(buildingLabel1.gameObject, true);
                    buildingLabel1.text = GetBuildingState(_builder1JobHandle);
                    NGUITools.SetActive(gotoBtn1.gameObject, false);

                    // These subscriptions keep the view updating each second and let Finish run
                    // when this builder's job is removed.
                    JobManager.Instance.OnJobRemove += OnJobRemove1;
                    Oscillator.Instance.secondEvent += OnSecond1;

                    LinkerHub.Instance.DisposeHintAnyway();
                    // Starting at 1 makes the first UpdateUI call raise the count to 2, so the
                    // building name shows for 3 ticks before the first swap. After that, each
                    // display lasts 4 ticks. The flag that picks name or time is not reset here,
                    // so a later job can start by showing the time.
                    _showDescLabel1Time = 1;
                    // Fills the slider and label at once instead of leaving them stale until the
                    // next second ticks.
                    OnSecond1(0); // run once
                    alphaFade1.StartFade(1f, 1f, 0.1f, 2f);
                    break;
            }
        }
        else if (builder == 2)
        {
            switch (_builder2State)
            {
                // In this state the label shows the extra-queue job's remaining time, refreshed
                // each second. When that job is removed, OnJobRemove2StateNone moves builder 2 to
                // IDLE.
                case State.NONE:
                    descLabel2.color = new Color(0.3019608f, 0.09411765f, 0.09803922f, 1);
                    NGUITools.SetActive(slider2.gameObject, false);
                    NGUITools.SetActive(buildingLabel2.gameObject, false);
                    NGUITools.SetActive(gotoBtn2.gameObject, true);
                    NGUITools.SetActive(hireBtn2.gameObject, false);

                    JobManager.Instance.OnJobRemove += OnJobRemove2StateNone;
                    Oscillator.Instance.secondEvent += OnSecond2StateNone;
                    OnSecond2StateNone(0);
                    break;
                case State.IDLE:
                    descLabel2.text = Utils.XLAT("tutorial_daily_deed_extra_builder");
                    descLabel2.color = new Color(0.3019608f, 0.09411765f, 0.09803922f, 1);
                    NGUITools.SetActive(slider2.gameObject, false);
                    NGUITools.SetActive(buildingLabel2.gameObject, false);
                    NGUITools.SetActive(gotoBtn2.gameObject, false);
                    NGUITools.SetActive(hireBtn2.gameObject, true);
                    break;
                case State.BUSY:
                    descLabel2.color = Color.white;
                    _building2Name = GetBuildingName(_builder2JobHandle);
                    NGUITools.SetActive(slider2.gameObject, true);
                    NGUITools.SetActive(buildingLabel2.gameObject, true);
                    buildingLabel2.text = GetBuildingState(_builder2JobHandle);
                    NGUITools.SetActive(gotoBtn2.gameObject, false);
                    NGUITools.SetActive(hireBtn2.gameObject, false);

                    JobManager.Instance.OnJobRemove += OnJobRemove2;
                    Oscillator.Instance.secondEvent += OnSecond2;

                    LinkerHub.Instance.DisposeHintAnyway();
                    _showDescLabel2Time = 1;
                    OnSecond2(0); // run once
                    alphaFade2.StartFade(1f, 1f, 0.13f, 2f);
                    break;
            }
        }
    }

    /// <summary>
    /// Returns the building text when the job's "is_upgrade" flag is true and the demolishing text
    /// when it is false. It returns an empty string when there is no job data, or when the data has
    /// no "building_id" (which is also logged).
    /// </summary>
    private string GetBuildingState(JobHandle jobHandle)
    {
        if (jobHandle != null && jobHandle.Data != null)
        {
            Hashtable data = jobHandle.Data as Hashtable;
            if (data != null && data.ContainsKey("building_id"))
            {
                bool isUpgrade = (bool)data["is_upgrade"];
                if (isUpgrade) return Utils.XLAT("tutorial_daily_deed_building");
                return Utils.XLAT("tutorial_daily_deed_demolishing");
            }
            else
            {
                D.Error("jobHander's data should have building_id");
            }
        }
        return string.Empty;
    }

    private void OnSecond1(int timestamp)
    {
        UpdateUI(1, _builder1JobHandle);
    }

    private void OnSecond2StateNone(int timestamp)
    {
        // Formats the extra-queue job's remaining time into the localized idle text.
        descLabel2.text = string.Format(Utils.XLAT("tutorial_daily_deed_remain_idle"), Utils.FormatTime(_builder2JobHandle.LeftTime(), true, false, true));
    }

    private void OnSecond2(int timestamp)
    {
        UpdateUI(2, _builder2JobHandle);
    }

    /// <summary>
    /// Progress is the fraction of the duration that has passed. For example, 30 seconds left of
    /// 120 gives a slider value of 0.75. The label update and the name/time alternation run only
    /// while the remaining time is not negative, but the slider is still set either way.
    /// </summary>
    public virtual void UpdateUI(int builder, JobHandle jobHandle)
    {
        if (builder == 1)
        {
            slider1.value = 1f - (float)jobHandle.LeftTime() / jobHandle.Duration();
            if (jobHandle.LeftTime() >= 0)
            {
                if (_showBuilding1Name)
                {
                    descLabel1.text = _building1Name;
                }
                else
                {
                    descLabel1.text = Utils.ConvertSecsToString(jobHandle.LeftTime());
                }
                // Worked trace: the count goes 2, 3, 4 with the name shown, then flips to the time
                // and resets to 0. It then goes 1, 2, 3, 4 with the time shown before flipping
                // back.
                _showDescLabel1Time++;
                if (_showDescLabel1Time >= 4)
                {
                    _showBuilding1Name = !_showBuilding1Name;
                    _showDescLabel1Time = 0;
                }
            }
        }
        else // builder == 2
        {
            slider2.value = 1f - (float)jobHandle.LeftTime() / jobHandle.Duration();
            if (jobHandle.LeftTime() >= 0)
            {
                if (_showBuilding2Name)
                {
                    descLabel2.text = _building2Name;
                }
                else
                {
                    descLabel2.text = Utils.ConvertSecsToString(jobHandle.LeftTime());
                }
                _showDescLabel2Time++;
                if (_showDescLabel2Time >= 4)
                {
                    _showBuilding2Name = !_showBuilding2Name;
                    _showDescLabel2Time = 0;
                }
            }
        }
    }

    /// <summary>
    /// Ignores removal of any job other than the one builder 1 tracks.
    /// </summary>
    private void OnJobRemove1(long jobID)
    {
        if (_builder1JobHandle != null && jobID == _builder1JobHandle.GetJobID())
        {
            alphaFade1.EndFade(1f);
            Finish(1);
        }
    }

    private void OnJobRemove2(long jobID)
    {
        if (_builder2JobHandle != null && jobID == _builder2JobHandle.GetJobID())
        {
            alphaFade2.EndFade(1f);
            Finish(2);
        }
    }

    /// <summary>
    /// Reacts only when the removed job is an extra-queue job. It then shows the hire button (IDLE)
    /// and detaches its own handlers, so the countdown stops.
    /// </summary>
    private void OnJobRemove2StateNone(long jobID)
    {
        JobHandle job = JobManager.Instance.GetJob(jobID);
        if ( job.GetJobEvent() == JobEvent.JOB_ONE_MORE_BUILD_QUEUE )
        {
            _builder2State = State.IDLE;
            RefreshBuilderView(2);
            JobManager.Instance.OnJobRemove -= OnJobRemove2StateNone;
            if (Oscillator.IsAvailable)
            {
                Oscillator.Instance.secondEvent -= OnSecond2StateNone;
            }
        }
    }

    /// <summary>
    /// Detaches the busy handlers before redrawing, so that re-entering BUSY later does not leave
    /// duplicate subscriptions.
    /// </summary>
    public virtual void Finish(int builder)
    {
        if (builder == 1)
        {
            if (Oscillator.IsAvailable)
            {
                Oscillator.Instance.secondEvent -= OnSecond1;
            }
            JobManager.Instance.OnJobRemove -= OnJobRemove1;

            _builder1State = State.IDLE;
            RefreshBuilderView(1);
        }
        else
        {
            if (Oscillator.IsAvailable)
            {
                Oscillator.Instance.secondEvent -= OnSecond2;
            }
            JobManager.Instance.OnJobRemove -= OnJobRemove2;

            _builder2State = State.IDLE;
            // If the extra-queue job is still running, builder 2 drops to NONE instead of IDLE and
            // shows its countdown again.
            SetBuilder2StateNone();
            RefreshBuilderView(2);
        }
    }

    /// <summary>
    /// Resolves the job's "building_id" to a city building and formats its localized name with a
    /// level. The level is one higher during an upgrade: a level-5 building being upgraded shows 6.
    /// Returns an empty string if the building is not found or the data is missing.
    /// </summary>
    private string GetBuildingName(JobHandle jobHandle)
    {
        if (jobHandle != null && jobHandle.Data != null)
        {
            Hashtable data = jobHandle.Data as Hashtable;
            if (data != null && data.ContainsKey("building_id"))
            {
                string str_id = data["building_id"].ToString();
                long id = 0;
                // Converts the string id into the long used to look up the building.
                DB.DatabaseTools.UpdateData(str_id, ref id);
                var item = CityManager.inst.GetBuildingFromID(id);
                if (item != null)
                {
                    var db = ConfigManager.inst.DB_Building.GetData(item.mType, item.mLevel);
                    return string.Format(ScriptLocalization.Get("tutorial_daily_deed_building_level", false), Utils.XLAT(db.Building_LOC_ID), (bool)data["is_upgrade"] ? item.mLevel+1 : item.mLevel);
                }
            }
            else
            {
                D.Error("jobHander's data should have building_id");
            }
        }
        return string.Empty;
    }

    public void OnClickGoToBtn1()
    {
        OnClickGoToBtn(_builder1State);
        DailyTaskManager.Instance.TraceClick("BuildingQueue", 1, 1);
    }

    public void OnClickGoToBtn2()
    {
        OnClickGoToBtn(_builder2State);
        DailyTaskManager.Instance.TraceClick("BuildingQueue", 2, 1);
    }

    /// <summary>
    /// Closes the daily task popup first, then passes control to the quest tip dialog's click
    /// handler when such a dialog exists in the scene.
    /// </summary>
    public void OnClickGoToBtn(State state)
    {
        DailyTaskManager.Instance.FireCloseDailyTaskPopupEvent();

        if (_questTipDlg == null)
        {
            _questTipDlg = FindObjectOfType<QuestTipDlg>();
        }
        if (_questTipDlg != null)
        {
            _questTipDlg.OnClickHandler();
        }
    }

    /// <summary>
    /// Closes the popup, then asks the build queue manager for more queue time, with no callback.
    /// </summary>
    public void OnClickHireBtn()
    {
        DailyTaskManager.Instance.FireCloseDailyTaskPopupEvent();
        BuildQueueManager.Instance.GetMoreQueueTime(null);
    }
}
