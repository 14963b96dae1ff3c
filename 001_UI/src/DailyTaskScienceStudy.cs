/*
 * Shows the daily-task card for the university and its research, moving it through six states from
 * locked to researching. SetData asks GetStudyState which state applies and sets labels, slider
 * and buttons to match. Init also subscribes to "job_complete" so the card can be redrawn when a
 * job ends. For the upgrading and researching states it looks up the running job, so that
 * per-frame and three-second Oscillator events can drive the progress slider and swap between two
 * labels. Dispose removes these subscriptions.
 */
using UnityEngine;
using DB;
using System.Collections;
public class DailyTaskScienceStudy : MonoBehaviour
{
    public UILabel m_descText;
    public UILabel m_studyingText;
    public UISlider m_slider;
    public UILabel m_sliderText;
    public UIButton m_studyBtn;
    public UIButton m_buildBtn;
    public UILabel m_nextLevelText;
    /// <summary>
    /// Values are picked by GetStudyState and then drive both SetData and the branches in Init.
    /// </summary>
    private enum ScienceStudyStateEum
    {
        NOTUNLOCK = 0,
        BUILDABLE,
        BUILDING,
        IDLE,
        BUILDINGLEVEL,
        STUDYING
    };
    private ScienceStudyStateEum _curState;
    /// <summary>
    /// Job whose time left is shown by OnUpdate, set only in Init; it stays null if no running job
    /// was found.
    /// </summary>
    private JobHandle _job;
    /// <summary>
    /// Call once when the card appears. SetData runs first because the branches below read the
    /// _curState it stores.
    /// </summary>
    public void Init()
    {
        MessageHub.inst.GetPortByAction("job_complete").AddEvent(OnJobCompleted);
        SetData();
        // During an upgrade, the countdown label and the next-level label take turns every three
        // seconds. The countdown starts hidden, so the two labels stay opposite when
        // OnThreeSecondUpdate flips them.
        if(_curState == ScienceStudyStateEum.BUILDINGLEVEL)
        {
            BuildingController university = CitadelSystem.inst.GetUniversity();
            long jobId = university.mBuildingItem.mBuildingJobID;
            JobHandle job = JobManager.Instance.GetJob(jobId);
            _job = job;
            Oscillator.Instance.updateEvent += OnUpdate;
            Oscillator.Instance.threeSecondEvent += OnThreeSecondUpdate;
            int level = CityManager.inst.GetHighestBuildingLevelFor("university");
            // The target level is one above the current highest university level, e.g. 3 while
            // level 2 is upgrading.
            m_nextLevelText.text = Utils.XLAT("tutorial_daily_deed_level",new object[]{"0",(level+1)});
            m_sliderText.gameObject.SetActive(false);
            m_nextLevelText.gameObject.SetActive(true);

        }
        else if(_curState == ScienceStudyStateEum.STUDYING)
        {
            TechLevel tech = ResearchManager.inst.CurrentResearch;
            // With no current research, no job or timers are hooked up and the slider stays at
            // whatever value it already had.
            if(null != tech)
            {
                long jobId = ResearchManager.inst.GetJobId(tech);
                JobHandle job = JobManager.Instance.GetJob(jobId);
                _job = job;
                Oscillator.Instance.updateEvent += OnUpdate;
                Oscillator.Instance.threeSecondEvent += OnThreeSecondUpdate;
                m_nextLevelText.text = Utils.XLAT("tutorial_daily_deed_research_level", new object[]{"0",tech.Name, "1",tech.Level});
                m_sliderText.gameObject.SetActive(false);
                m_nextLevelText.gameObject.SetActive(true);

            }
        }
        else if(_curState == ScienceStudyStateEum.BUILDING)
        {
            // First construction gets only the per-frame countdown, with no three-second label
            // swap, so the countdown label stays visible the whole time.
            BuildingController university = CitadelSystem.inst.GetUniversity();
            long jobId = university.mBuildingItem.mBuildingJobID;
            JobHandle job = JobManager.Instance.GetJob(jobId);
            _job = job;
            Oscillator.Instance.updateEvent += OnUpdate;
            m_sliderText.gameObject.SetActive(true);
            m_nextLevelText.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Removing a handler that was never added does nothing, so this works whichever branch Init
    /// took.
    /// </summary>
    public void Dispose()
    {
        Oscillator.Instance.updateEvent -= OnUpdate;
        Oscillator.Instance.threeSecondEvent -= OnThreeSecondUpdate;
        MessageHub.inst.GetPortByAction("job_complete").RemoveEvent(OnJobCompleted);
    }
    /// <summary>
    /// Any job completion with a Hashtable payload redraws the card. It does not subscribe the
    /// timers again, so a job that starts later shows no live progress until Init runs again.
    /// </summary>
    private void OnJobCompleted(object result)
    {
        Hashtable ht = result as Hashtable;
        if(null != ht)
        {
            SetData();
        }
    }
    /// <summary>
    /// Runs each frame while a job is tracked, writing the time left and the elapsed share of the
    /// job's duration into the slider.
    /// </summary>
    private void OnUpdate(double delta)
    {
        if(_job != null)
        {
            m_sliderText.text = Utils.ConvertSecsToString(_job.LeftTime());
            double rule = ((_job.Duration() - _job.LeftTimeInMillisecond())/_job.Duration());
            m_slider.value = (float)rule;
            // When the job reaches its end, the slider is pinned at full and both timers
            // unsubscribe themselves, so the label swapping stops too.
            if(rule>=1)
            {
                m_slider.value = 1;
                Oscillator.Instance.updateEvent -= OnUpdate;
                Oscillator.Instance.threeSecondEvent -= OnThreeSecondUpdate;
            }
        }
    }
    /// <summary>
    /// Flips the active state of both labels, so whichever was shown is hidden and the other
    /// appears.
    /// </summary>
    private void OnThreeSecondUpdate(int serverTime)
    {
        Utils.SetActive(m_nextLevelText.gameObject, !m_nextLevelText.gameObject.activeSelf);
        Utils.SetActive(m_sliderText.gameObject, !m_sliderText.gameObject.activeSelf);
    }
    /// <summary>
    /// Store the state before setting the widgets; Init's branches check _curState after this call.
    /// </summary>
    private void SetData()
    {
        ScienceStudyStateEum state = GetStudyState();
        _curState = state;
        switch(state)
        {
            case ScienceStudyStateEum.NOTUNLOCK:
                BuildingInfo universityInfo = ConfigManager.inst.DB_Building.GetData("university",1);
                m_descText.text = Utils.XLAT("tutorial_daily_deed_stronghold_level_unlock",new object[]{"0",universityInfo.Requirement_Value_1});
                m_studyingText.text = string.Empty;
                m_slider.gameObject.SetActive(false);
                m_sliderText.text = string.Empty;
                m_studyBtn.gameObject.SetActive(false);
                m_buildBtn.gameObject.SetActive(false);
                break;
            case ScienceStudyStateEum.BUILDABLE:
                m_descText.text = Utils.XLAT("tutorial_daily_deed_can_build");
                m_studyingText.text = string.Empty;
                m_slider.gameObject.SetActive(false);
                m_sliderText.text = string.Empty;
                m_studyBtn.gameObject.SetActive(false);
                m_buildBtn.gameObject.SetActive(true);
                break;
            // The in-progress states below leave m_sliderText as it is, because OnUpdate writes
            // the countdown into it.
            case ScienceStudyStateEum.BUILDING:
                m_descText.text = string.Empty;
                m_studyingText.text = Utils.XLAT("tutorial_daily_deed_building");
                m_slider.gameObject.SetActive(true);
                m_studyBtn.gameObject.SetActive(false);
                m_buildBtn.gameObject.SetActive(false);
                break;
            case ScienceStudyStateEum.IDLE:
                m_descText.text = Utils.XLAT("tutorial_daily_deed_idle");
                m_studyingText.text = string.Empty;
                m_slider.gameObject.SetActive(false);
                m_sliderText.text = string.Empty;
                m_studyBtn.gameObject.SetActive(true);
                m_buildBtn.gameObject.SetActive(false);
                break;
            case ScienceStudyStateEum.BUILDINGLEVEL:
                m_descText.text = string.Empty;
                m_studyingText.text = Utils.XLAT("tutorial_daily_deed_upgrading");
                m_slider.gameObject.SetActive(true);
                m_studyBtn.gameObject.SetActive(false);
                m_buildBtn.gameObject.SetActive(false);
                break;
            case ScienceStudyStateEum.STUDYING:
                m_descText.text = string.Empty;
                m_studyingText.text = Utils.XLAT("tutorial_daily_deed_researching");
                m_slider.gameObject.SetActive(true);
                m_studyBtn.gameObject.SetActive(false);
                m_buildBtn.gameObject.SetActive(false);
                break;
        }
    }
    /// <summary>
    /// A university that is a working building is checked first: researching wins over
    /// construction, and a level of 0 while building counts as first construction rather than an
    /// upgrade.
    /// </summary>
    private ScienceStudyStateEum GetStudyState()
    {
        BuildingController university = CitadelSystem.inst.GetUniversity();
        int level = CityManager.inst.GetHighestBuildingLevelFor("university");
        if(university!=null && university.IsWorkBuilding())
        {
            if(university.IsWorking())
                return ScienceStudyStateEum.STUDYING;
            if(university.IsBuilding())
            {
                if(level == 0)
                    return ScienceStudyStateEum.BUILDING;
                else
                    return ScienceStudyStateEum.BUILDINGLEVEL;
            }
            return ScienceStudyStateEum.IDLE;
        }
        
        // The unlock threshold comes from the level-1 university config row, e.g. a requirement of
        // 5 makes a stronghold at level 5 buildable and level 4 locked.
        BuildingInfo universityInfo = ConfigManager.inst.DB_Building.GetData("university",1);
        int strongholdLevel = CityManager.inst.GetHighestBuildingLevelFor("stronghold");
        if(level==-1)
        {
            if(strongholdLevel>= universityInfo.Requirement_Value_1)
                return ScienceStudyStateEum.BUILDABLE;
            else
                return ScienceStudyStateEum.NOTUNLOCK;
        }

        // Any level other than -1 with no working university also ends up here as locked.
        return ScienceStudyStateEum.NOTUNLOCK;
    }
    /// <summary>
    /// Hands a focus-building link for the university to LinkerHub, then centres on the university
    /// and opens its circle menu. The university controller must exist, since its mBuildingItem is
    /// read with no null check.
    /// </summary>
    public void StudyBtnClick()
    {
        string str = "{\"classname\":\"LPFocusBuilding\",\"content\":\"{\\\"buildingType\\\":\\\"university\\\"}\"}";   
        LinkerHub.Instance.Distribute(str);
        LinkerHub.Instance.Init();
        BuildingController building = CitadelSystem.inst.GetUniversity();
        LinkerHub.Instance.FocusBuildingAndOpenCircle(building.mBuildingItem);

        // The popup is closed after the navigation has started. The click is then traced with 1 as
        // the last argument, where the build button passes 0.
        DailyTaskManager.Instance.FireCloseDailyTaskPopupEvent();
        DailyTaskManager.Instance.TraceClick("ScienceStudy", 1, 1);

    }
    /// <summary>
    /// Sends a focus-plot link for a university in zone "2", so the player is taken to where it can
    /// be built.
    /// </summary>
    public void BuildBtnClick()
    {
        string str = "{\"classname\":\"LPFocusPlot\",\"content\":\"{\\\"zone\\\":\\\"2\\\",\\\"buildingType\\\":\\\"university\\\"}\"}";
        LinkerHub.Instance.Distribute(str);
        LinkerHub.Instance.Init();

        DailyTaskManager.Instance.FireCloseDailyTaskPopupEvent();
        DailyTaskManager.Instance.TraceClick("ScienceStudy", 1, 0);
    }
}
