/*
 * Shows one march slot in the daily task panel: its number, what the march is doing, a timer, a
 * progress bar and dragon icons. SetData stores the job and a starting state, clears the widgets
 * and draws once; OnUpdate is then called with the server time to draw again, using
 * GetTimerDescription to map the job's event to a MarchStateEnum. OnThreeUpdate switches the two
 * description labels on and off, and OnGotoBtnClick acts on the state that OnUpdate last stored.
 * The state and job are shared across these calls, so SetData must run before the other methods.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using UI;
using I2.Loc;

public class DailyTaskMarchItem : MonoBehaviour
{
    public UILabel m_marchNumText;
    public UILabel m_descText;
    public UILabel m_descText2;
    public UILabel m_stateText;
    public UISlider m_slider;
    public UIButton m_gotoBtn;
    public UISprite m_dragonIcon;
    public UISprite m_DragonPhantomIcon;
    /// <summary>
    /// Last state drawn; AC_BUENDING_BUILDING and IDLE are kept as they are by OnUpdate, and every
    /// other value is worked out again from the job on each update.
    /// </summary>
    private MarchStateEnum _curState;
    private JobHandle _job;
    /// <summary>
    /// Zero-based slot index from SetData, kept for the click trace, which sends it plus one.
    /// </summary>
    private int _curIndex;
    /// <summary>
    /// Description text is brown by default and white in the states that show the progress slider.
    /// </summary>
    private Color whiteLabel = new Color(1f, 1f, 1f, 1f);
    private Color brownLabel = new Color(0.302f, 0.094f, 0.098f, 1f);

    public JobHandle Job
    {
        get { return _job; }
    }

    public MarchStateEnum CurState
    {
        get { return _curState; }
    }

    public void Dispose()
    {
    }

    /// <summary>
    /// Clears every widget before drawing, so nothing from a previous job remains. For MASS,
    /// DISMANTLE, MARCH and GATHER the first description label is hidden here, and OnUpdate does
    /// not show it again in those states, so only the second label shows until OnThreeUpdate swaps
    /// them.
    /// </summary>
    public void SetData(JobHandle job, int index, MarchStateEnum state)
    {
        _job = job;
        _curState = state;
        resetAllObj();
        setNum(index);
        if (_curState==MarchStateEnum.MASS ||
            _curState == MarchStateEnum.DISMANTLE ||
            _curState == MarchStateEnum.MARCH ||
            _curState == MarchStateEnum.GATHER)
        {
            m_descText.gameObject.SetActive(false);
        }
       // Draws once right away, so the row is filled before the first timed update.
       OnUpdate(NetServerTime.inst.ServerTimestamp);
    }
    /// <summary>
    /// When the job tests false or its event is not in the switch, this tells DailyTaskManager the
    /// march is idle and returns IDLE. DIGGING and BUILDING return None without that call, and
    /// OnUpdate has no branch for None, so the row keeps whatever it last showed.
    /// </summary>
    public static MarchStateEnum GetTimerDescription(JobHandle job)
    {
        if (job)
        {
            switch (job.GetJobEvent())
            {
                case JobEvent.JOB_PVP_MARCHING:
                    return MarchStateEnum.MARCH;
                case JobEvent.JOB_PVP_RETURNING:
                    return MarchStateEnum.GOHOME;
                case JobEvent.JOB_PVP_GATHERING:
                    return MarchStateEnum.GATHER;
                case JobEvent.JOB_PVP_ENCAMPING:
                    return MarchStateEnum.STATION;
                case JobEvent.JOB_PVP_DIGGING:
                    return MarchStateEnum.None;
                case JobEvent.JOB_PVP_BUILDING:
                    return MarchStateEnum.None;
                case JobEvent.JOB_PVP_HODING_AC_BUILDING:
                    return MarchStateEnum.GARRISON;
                case JobEvent.JOB_PVP_HODING_WONDER:
                    return MarchStateEnum.GARRISON;
                case JobEvent.JOB_PVP_WAIT_RALLY:
                    return MarchStateEnum.MASS;
                case JobEvent.JOB_PVP_REINFORCING:
                case JobEvent.JOB_PVP_HOLDING_KINGDOM_BUILDING:
                {
                    return MarchStateEnum.GARRISON;
                }
                case JobEvent.JOB_PVP_DEFENDING_FORTRESS:
                {
                    return MarchStateEnum.BUILD_OR_GARRISON;
                }
                case JobEvent.JOB_PVP_DEMOLISHING_FORTRESS:
                {
                    return MarchStateEnum.DISMANTLE;
                }
            }
        }
        DailyTaskManager.Instance.MarchIdleUpdate();
        return MarchStateEnum.IDLE;
    }
    /// <summary>
    /// Flips the active flag of each description label. When one is shown and the other hidden, as
    /// SetData leaves them for MASS, DISMANTLE, MARCH and GATHER, repeated calls show the timer and
    /// the second line in turn. STATION, GOHOME and GARRISON turn the first label back on at every
    /// update.
    /// </summary>
    public void OnThreeUpdate()
    {
        Utils.SetActive(m_descText.gameObject,!m_descText.gameObject.activeSelf);
        Utils.SetActive(m_descText2.gameObject, !m_descText2.gameObject.activeSelf);
    }
    public void OnUpdate(int serverTimeStamp)
    {
        m_descText.color = brownLabel;
        // IDLE and AC_BUENDING_BUILDING do not check the job again, so a row stays in those states
        // until SetData gives it a new state.
        if (_curState != MarchStateEnum.AC_BUENDING_BUILDING && _curState!=MarchStateEnum.IDLE)
        {
            _curState = GetTimerDescription(_job);
        }
        if (_curState == MarchStateEnum.AC_BUENDING_BUILDING)
        {
            resetAllObj();
            m_descText.text = Utils.XLAT("tutorial_daily_deed_upgrade_march_vip_level");
        }
        else if (_curState == MarchStateEnum.IDLE)
        {
            resetAllObj();
            m_descText.text = Utils.XLAT("tutorial_daily_deed_idle");
            m_gotoBtn.gameObject.SetActive(true);
        }
        else if (_curState == MarchStateEnum.STATION)
        {
            // Station shows the clock but no slider, and clears the second line.
            var job = TimerRenderer.GetMarchDataByJob(_job);
            m_descText.gameObject.SetActive(true);
            m_descText.text = TimerRenderer.GetTimerClock(_job);
            m_descText2.text = string.Empty;
            m_stateText.text = Utils.XLAT("tutorial_daily_deed_camping");
            m_dragonIcon.gameObject.SetActive(TimerRenderer.IsDragonIn(job));
            m_DragonPhantomIcon.gameObject.SetActive(TimerRenderer.IsDragonPhantomIn(job));
            m_slider.gameObject.SetActive(false);
           
        }
        else if (_curState == MarchStateEnum.MARCH)
        {
            var job = TimerRenderer.GetMarchDataByJob(_job);
            m_slider.gameObject.SetActive(true);
            m_stateText.text = Utils.XLAT("tutorial_daily_deed_marching");
            m_descText.text = TimerRenderer.GetTimerClock(_job);
            // The second line is built from the literal "To " plus the target's short location, so
            // this one text is not localized.
            m_descText2.text = "To " + job.targetLocation.ToShortString();
            m_dragonIcon.gameObject.SetActive(TimerRenderer.IsDragonIn(job));
            m_DragonPhantomIcon.gameObject.SetActive(TimerRenderer.IsDragonPhantomIn(job));
            m_slider.value = TimerRenderer.GetTimerProgress(_job);
            m_descText.color = whiteLabel;
        }
        else if (_curState == MarchStateEnum.GATHER)
        {
            var job = TimerRenderer.GetMarchDataByJob(_job);
            // The gather target's type and level come from the "destination" table in the job's
            // battle log; a missing key gives 0.
            Hashtable destination = job.battleLog["destination"] as Hashtable;
            long resourceType = Utils.TryParseLong(destination, "resource_type", 0);
            long resourceLvl = Utils.TryParseLong(destination, "resource_level", 0);
            TileType tileType = TileType.None;
            // Only type codes 5, 6, 7, 8 and 26 map to a tile type. Any other code leaves
            // TileType.None, the next switch matches nothing, and the second line keeps its
            // earlier text.
            switch (resourceType)
            {
                case 5:
                    tileType = TileType.Resource1;
                    break;
                case 6:
                    tileType = TileType.Resource2;
                    break;
                case 7:
                    tileType = TileType.Resource3;
                    break;
                case 8:
                    tileType = TileType.Resource4;
                    break;
                case 26:
                {
                    tileType = TileType.PitMine;
                }
                    break;
            }
            // The level is passed to the localized title under the key "num"; for example, level 3
            // fills {num} with "3".
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("num", resourceLvl.ToString());
           
            switch (tileType)
            {
                
                case TileType.Resource1:
                    m_descText2.text = I2.Loc.ScriptLocalization.GetWithPara("kingdom_gather_farm_title", param, true);
                    break;
                case TileType.Resource2:
                    m_descText2.text = I2.Loc.ScriptLocalization.GetWithPara("kingdom_gather_sawmill_title", param, true);
                    break;
                case TileType.Resource3:
                    m_descText2.text = I2.Loc.ScriptLocalization.GetWithPara("kingdom_gather_mine_title", param, true);
                    break;
                case TileType.Resource4:
                    m_descText2.text = I2.Loc.ScriptLocalization.GetWithPara("kingdom_gather_house_title", param, true);
                    break;
                case TileType.PitMine:
                {
                    // This title takes the level under the key "0" instead of "num".
                    Dictionary<string, string> param1 = new Dictionary<string, string>();
                        param1.Add("0", resourceLvl.ToString());
                    m_descText2.text = I2.Loc.ScriptLocalization
                        .GetWithPara("event_fire_kingdom_dragon_nest_level_title", param1, true);
                }
                    break;
            }
            m_slider.gameObject.SetActive(true);
            m_stateText.text = Utils.XLAT("tutorial_daily_deed_gathering");
            m_descText.text = TimerRenderer.GetTimerClock(_job);
            m_dragonIcon.gameObject.SetActive(TimerRenderer.IsDragonIn(job));
            m_DragonPhantomIcon.gameObject.SetActive(TimerRenderer.IsDragonPhantomIn(job));
            m_slider.value = TimerRenderer.GetTimerProgress(_job);
            m_descText.color = whiteLabel;
        }
        else if (_curState == MarchStateEnum.GOHOME)
        {
            var job = TimerRenderer.GetMarchDataByJob(_job);
            m_slider.gameObject.SetActive(true);
            m_stateText.text = Utils.XLAT("tutorial_daily_deed_returning");
            m_descText.gameObject.SetActive(true);
            m_descText.text = TimerRenderer.GetTimerClock(_job);
            m_descText2.text = string.Empty;
                m_dragonIcon.gameObject.SetActive(TimerRenderer.IsDragonIn(job));
            m_DragonPhantomIcon.gameObject.SetActive(TimerRenderer.IsDragonPhantomIn(job));
            m_slider.value = TimerRenderer.GetTimerProgress(_job);
            m_descText.color = whiteLabel;

        }
        else if (_curState == MarchStateEnum.MASS)
        {
            var job = TimerRenderer.GetMarchDataByJob(_job);
            // Uses the rally record for the job's rally id. A super rally and a normal rally get
            // different labels, and both put the rally's X and Y into the second line.
            var rd = DB.DBManager.inst.DB_Rally.Get(job.rallyId);
            if (rd.subtype == DB.RallyData.RallySubType.TYPE_RALLY_SUPER)
            {
                m_stateText.text = Utils.XLAT("tutorial_daily_deed_super_rallying");
                m_descText2.text = Utils.XLAT("tutorial_daily_deed_super_rally_location", "0", rd.location.X, "1", rd.location.Y);
            }
            else
            {
                m_stateText.text = Utils.XLAT("tutorial_daily_deed_rallying");
                m_descText2.text = Utils.XLAT("tutorial_daily_deed_rally_location", "0", rd.location.X, "1", rd.location.Y);
            }
            m_slider.gameObject.SetActive(true);
            m_descText.text = TimerRenderer.GetTimerClock(_job);
            m_dragonIcon.gameObject.SetActive(TimerRenderer.IsDragonIn(job));
            m_DragonPhantomIcon.gameObject.SetActive(TimerRenderer.IsDragonPhantomIn(job));
            m_slider.value = TimerRenderer.GetTimerProgress(_job);
            m_descText.color = whiteLabel;
        }
        else if (_curState == MarchStateEnum.DISMANTLE)
        {
            var job = TimerRenderer.GetMarchDataByJob(_job);
            // Time left is the job's end time minus the current server time, clamped at zero. For
            // example, an end time of 1000 and a server time of 1030 give -30, which is shown as
            // 0.
            var time = job.endTime - NetServerTime.inst.ServerTimestamp;
            if (time < 0) time = 0;
            // Demolishing and garrisoning use the "super" label only when SuperDefendPayload
            // counts this march id as a super defend march.
            bool super = SuperDefendPayload.Instance.IsSuperDefendMarch(job.marchId);
            if (super)
            {
                m_stateText.text = Utils.XLAT("tutorial_daily_deed_super_garrison_demolishing");
            }
            else
            {
                m_stateText.text = Utils.XLAT("tutorial_daily_deed_demolishing");
            }
            m_descText2.text = Utils.FormatTime(time, true, false, true);
            m_slider.gameObject.SetActive(true);
            m_descText.text = TimerRenderer.GetTimerClock(_job);
            m_dragonIcon.gameObject.SetActive(TimerRenderer.IsDragonIn(job));
            m_DragonPhantomIcon.gameObject.SetActive(TimerRenderer.IsDragonPhantomIn(job));
            m_slider.value = TimerRenderer.GetTimerProgress(_job);
            m_descText.color = whiteLabel;
        }
        else if (_curState == MarchStateEnum.GARRISON)
        {
            var job = TimerRenderer.GetMarchDataByJob(_job);
            m_slider.gameObject.SetActive(false);
            bool super = SuperDefendPayload.Instance.IsSuperDefendMarch(job.marchId);
            if (super)
            {
                m_stateText.text = Utils.XLAT("tutorial_daily_deed_super_garrisoning");
            }
            else
            {
                m_stateText.text = Utils.XLAT("tutorial_daily_deed_garrisoning");
            }
            m_descText.gameObject.SetActive(true);
            m_descText.text = TimerRenderer.GetTimerClock(_job);
            m_descText2.text = string.Empty;
            m_dragonIcon.gameObject.SetActive(TimerRenderer.IsDragonIn(job));
            m_DragonPhantomIcon.gameObject.SetActive(TimerRenderer.IsDragonPhantomIn(job));
        }
        else if (_curState == MarchStateEnum.BUILD_OR_GARRISON)
        {
            var job = TimerRenderer.GetMarchDataByJob(_job);
            m_slider.gameObject.SetActive(false);
            m_dragonIcon.gameObject.SetActive(TimerRenderer.IsDragonIn(job));
            m_DragonPhantomIcon.gameObject.SetActive(TimerRenderer.IsDragonPhantomIn(job));
            m_descText.gameObject.SetActive(true);
            m_descText.text = TimerRenderer.GetTimerClock(_job);
            m_descText2.text = string.Empty;
            // The fortress and march id are read from the job's own Data table. If that table or
            // its "fortress" key is missing, the state label stays as it was.
            Hashtable data = (_job.Data as Hashtable);
            if (data != null && data.ContainsKey("fortress"))
            {
                DB.AllianceFortressData fortressData = data["fortress"] as DB.AllianceFortressData;
                bool supper = false;
                if (data.ContainsKey("marchId"))
                {
                    long march = 0;
                    // If the march id does not parse, it stays 0 and is checked for the super flag
                    // as 0.
                    long.TryParse(data["marchId"].ToString(), out march);
                    supper = SuperDefendPayload.Instance.IsSuperDefendMarch(march);
                }
                string descriptionString =  String.Empty;
                // When the "fortress" entry is not an AllianceFortressData, the player's alliance
                // temple state is used instead. A state other than defending, building or
                // repairing, or no temple data, leaves the label empty.
                if (fortressData != null)
                {
                    switch (fortressData.State)
                    {
                        case "defending":
                            if (supper)
                            {
                                descriptionString = Utils.XLAT("tutorial_daily_deed_super_garrisoning");
                            }
                            else
                            {
                                descriptionString = Utils.XLAT("tutorial_daily_deed_garrisoning");
                            }
                            break;
                        case "building":
                            if (supper)
                            {
                                descriptionString = Utils.XLAT("tutorial_daily_deed_super_building");
                            }
                            else
                            {
                                descriptionString = Utils.XLAT("tutorial_daily_deed_building");
                            }
                            break;
                        case "repairing":
                            if (supper)
                            {
                                descriptionString = Utils.XLAT("tutorial_daily_deed_super_fixing");
                            }
                            else
                            {
                                descriptionString = Utils.XLAT("tutorial_daily_deed_fixing");
                            }
                            break;
                    }
                }
                else
                {
                    DB.AllianceTempleData templeData = DB.DBManager.inst.DB_AllianceTemple.GetMyAllianceTempleData();
                    if (templeData != null)
                    {
                        switch (templeData.State)
                        {
                            case "defending":
                                if (supper)
                                {
                                    descriptionString = Utils.XLAT("tutorial_daily_deed_super_garrisoning");
                                }
                                else
                                {
                                    descriptionString = Utils.XLAT("tutorial_daily_deed_garrisoning");
                                }
                                break;
                            case "building":
                                if (supper)
                                {
                                    descriptionString = Utils.XLAT("tutorial_daily_deed_super_building");
                                }
                                else
                                {
                                    descriptionString = Utils.XLAT("tutorial_daily_deed_building");
                                }
                                break;
                            case "repairing":
                                if (supper)
                                {
                                    descriptionString = Utils.XLAT("tutorial_daily_deed_super_fixing");
                                }
                                else
                                {
                                    descriptionString = Utils.XLAT("tutorial_daily_deed_fixing");
                                }
                                break;
                        }
                    }

                }
                m_stateText.text = descriptionString;
            }
        }
    }
    /// <summary>
    /// Puts the row back to a blank base: both description labels on and empty, brown text, and the
    /// slider, goto button and both dragon icons hidden. Each state branch then turns on only what
    /// it needs.
    /// </summary>
    private void resetAllObj()
    {
        m_descText.gameObject.SetActive(true);
        m_descText2.gameObject.SetActive(true);
        m_descText.color = brownLabel;
        m_descText.text = string.Empty;
        m_stateText.text = string.Empty;
        m_descText2.text = string.Empty;
        m_slider.gameObject.SetActive(false);
        m_gotoBtn.gameObject.SetActive(false);
        m_dragonIcon.gameObject.SetActive(false);
        m_DragonPhantomIcon.gameObject.SetActive(false);
    }

    /// <summary>
    /// Only indices 0 to 4 have a label; any other index still stores _curIndex but leaves the old
    /// march number text.
    /// </summary>
    private void setNum(int index)
    {
        _curIndex = index;
        switch (index)
        {
            case 0:
                
                m_marchNumText.text = Utils.XLAT("tutorial_daily_deed_march_1");
                break;
            case 1:
               
                m_marchNumText.text = Utils.XLAT("tutorial_daily_deed_march_2");
                break;
            case 2:
                
                m_marchNumText.text = Utils.XLAT("tutorial_daily_deed_march_3");
                break;
            case 3:
                
                m_marchNumText.text = Utils.XLAT("tutorial_daily_deed_march_4");
                break;
            case 4:
                
                m_marchNumText.text = Utils.XLAT("tutorial_daily_deed_march_5");
                break;
        }
    }

    /// <summary>
    /// Every click closes the daily task popup. Only an idle march also opens the kingdom map and
    /// records the click with the one-based slot number.
    /// </summary>
    public void OnGotoBtnClick()
    {
       
        DailyTaskManager.Instance.FireCloseDailyTaskPopupEvent();
        if (_curState == MarchStateEnum.IDLE)
        {
            UIManager.inst.publicHUD.OnKingdomMapBtnPressed();
            DailyTaskManager.Instance.TraceClick("March", _curIndex+1, 1 );
        }
    }
}
