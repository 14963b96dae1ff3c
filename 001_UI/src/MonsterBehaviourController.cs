/*
 * Drives one invading monster on the map. It spawns the monster model under monsterRoot, fills its
 * name, count, level and countdown labels, and moves this transform along two legs, spawn point to
 * fortress and then fortress to portal, timed from server timestamps. SetUp must run first: it
 * subscribes to the once-per-second tick and to the manager's battle and arrive-at-portal events,
 * and ClearData removes those subscriptions when the object is destroyed. The per-second tick
 * starts the first leg, and Update interpolates the position and switches between moving,
 * attacking and idle. The portal event swaps in new data and, after an optional attack delay,
 * starts the second leg through ResetData.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class MonsterBehaviourController : MonoBehaviour
{
    public U2DTextMesh monsterName;
    public U2DTextMesh amount;
    public U2DTextMesh level;
    public U2DTextMesh time;
    public GameObject monsterRoot;

    private const string MonsterPath = "Prefab/Pve/pve_";
    private const string VFX_PATH = "Prefab/VFX/fx_tiles_alliance_tishi";
    private GameObject path;

    private Animator animator;
    /// <summary>
    /// Current movement phase read by Update each frame; None means the monster waits for an event
    /// or coroutine to move it on.
    /// </summary>
    private TroopState ts = TroopState.None;
    /// <summary>
    /// Time.time when the current leg started; Update measures progress against it.
    /// </summary>
    private float beginMoveTime;
    private float totalMoveTimeToFortress;
    private float totalMoveTimeToPortal;
    /// <summary>
    /// Snapshot of the leg's endpoints taken when the leg starts, so the interpolation stays fixed
    /// while server time advances.
    /// </summary>
    private Vector3 initStartPos;
    private Vector3 initTargetPos;

    /// <summary>
    /// Reused by UpdateMonsterTime each second to avoid allocating a new dictionary.
    /// </summary>
    private Dictionary<string, string> timeParam = new Dictionary<string, string>();
    public long stage;
    private bool isDestroyed = false;
    private bool arriveAtFortress = false;
    /// <summary>
    /// Seconds the attack animation plays, used both by AttackTarget and as the extra wait before
    /// the portal leg when a troop holds the fortress.
    /// </summary>
    private float ATTACK_TIME = 3.0f;
    private Coroutine portalCoroutine;
    private Coroutine hPChangeCoroutine;
    private bool arriveAtPortal = false;
    private MonsterBehaviourData data;
    /// <summary>
    /// Set by the battle event for this fortress and stage; AttackTarget reads it after the attack
    /// animation to decide whether the monster is removed.
    /// </summary>
    private bool isPlayerWin = false;

    /// <summary>
    /// Ensures OnSecondUpdate starts the first leg only once; later legs start through ResetData.
    /// </summary>
    private bool beginMove;
    private bool arrivePortal = false;

    private Coroutine moveCoroutine;
    private Coroutine attackCoroutine;
    private DemonInvadeMonsterMainInfo monsterInfo;
    private GameObject vfx;

    public MonsterBehaviourData Data
    {
        get
        {
            return this.data;
        }

        set
        {
            this.data = value;
        }
    }

    /// <summary>
    /// Seconds for the fortress leg. Before the invasion starts it is the full trip; afterwards it
    /// is only the time left. For example, with start 100, arrival 160 and now 130 it gives 30,
    /// matching startPos, which places the monster halfway along. Other job events give a fixed 10.
    /// </summary>
    private float toFortressDuration
    {
        get
        {
            if (data.jobEvent == AlliancePVEJobEvent.JOB_INVASION_MONSTER_SPAWN)
            {
                if (NetServerTime.inst.ServerTimestamp <= data.startInvasionTime)
                {
                    return data.arriveAtFortressTime - data.startInvasionTime;
                }
                else
                {
                    return data.arriveAtFortressTime - NetServerTime.inst.ServerTimestamp;
                }
            }
            return 10.0f;
        }
    }

    /// <summary>
    /// Seconds left until the portal arrival time for a monster past the fortress; other job events
    /// give a fixed 10.
    /// </summary>
    private float toPortalDuration
    {
        get
        {
            if (data.jobEvent == AlliancePVEJobEvent.JOB_INVASION_MONSTER_PASS_FORTRESS)
            {
                return data.arriveAtPortalTime - NetServerTime.inst.ServerTimestamp;
            }
            return 10.0f;
        }
    }

    /// <summary>
    /// Builds the model prefab path from the config type and boss type, instantiates it on the
    /// Actor layer, and parents it under monsterRoot at 300 times scale. If no Animator is found,
    /// it returns before the labels are filled and before any event is subscribed, so the monster
    /// never ticks or moves.
    /// </summary>
    public void SetUp(MonsterBehaviourData data)
    {
        this.data = data;
        this.stage = data.stage;
        monsterInfo = ConfigManager.inst.DB_demonInvadeMonsterMain.Get(data.monsterID);
        UnityEngine.Object obj = AssetManager.Instance.HandyLoad(MonsterPath + monsterInfo.type + "_" + monsterInfo.bossType, null);
        GameObject go = GameObject.Instantiate(obj) as GameObject;
        Utils.SetLayer(go, LayerMask.NameToLayer("Actor"));
        go.GetComponent<MonsterView>().SetData(monsterInfo.type, monsterInfo.bossType);
        data.monster = go;
        data.monster.transform.parent = this.monsterRoot.transform;
        data.monster.transform.localPosition = Vector3.zero;
        data.monster.transform.localScale = Vector3.one * 300f;
      
        this.animator = this.monsterRoot.GetComponentInChildren<Animator>();
        if (null == animator)
        {
            return;
        }
        UpdateMonsterInfo();
        InitMonsterDisplay();
        Oscillator.Instance.secondEvent += OnSecondUpdate;
        DemonInvasionManager.Instance.normalMonsterBattleEvent += NormalMonsterBattleEventHandler;
        DemonInvasionManager.Instance.newArriveAtPortalEvent += NewArriveAtPortalEventHandler;
    }

    /// <summary>
    /// Starts the portal leg after the arrive-at-portal event. The duration and endpoints are
    /// recomputed from the swapped-in data, so a late start begins partway along the path.
    /// </summary>
    public void ResetData()
    {
        this.totalMoveTimeToPortal = toPortalDuration;
        this.initStartPos = startPos;
        this.initTargetPos = targetPos;
        UpdateMonsterInfo();
        UpdateMonsterTime();
        BeginMove();
    }

    /// <summary>
    /// With playVFX the highlight effect is shown and the monster faces the fortress idle.
    /// Otherwise it is posed idle only while the spawn has not started yet; a started monster gets
    /// its walking pose from BeginMove on the next tick.
    /// </summary>
    private void InitMonsterDisplay()
    {
        if (data.playVFX)
        {
            ActivateVFX();
            InitIdleState();
        }
        else
        {
            if (data.jobEvent == AlliancePVEJobEvent.JOB_INVASION_MONSTER_SPAWN && data.startInvasionTime > NetServerTime.inst.ServerTimestamp)
            {
                InitIdleState();
            }
        }
    }

    private void DeleteVFX()
    {
        if (vfx != null)
        {
            Object.Destroy(vfx);
            vfx = null;
        }
    }

    private void InitIdleState()
    {
        // Faces the spawn-to-fortress direction. A positive x direction mirrors the model by
        // negating the absolute x scale, so repeated calls never flip it back. Mode 1 is the idle
        // pose.
        Vector3 moveDir = data.fortressPosition.position - data.startPosition.position;
        Vector2 intDir = MarchViewControler.CalcVector3(moveDir);
        if (null != animator)
        {
            data.monster.transform.localScale = new Vector3(Mathf.Abs(data.monster.transform.localScale.x) * (intDir.x > 0 ? -1 : 1), data.monster.transform.localScale.y, data.monster.transform.localScale.z);
            animator.SetInteger("x", (int)intDir.x);
            animator.SetInteger("y", (int)intDir.y);
            animator.SetInteger("mode", 1);
        }
    }
    
    private void ActivateVFX()
    {
        // Only one effect instance is kept. The loaded prefab reference is replaced by its
        // instance, which is parented to monsterRoot on the Actor layer.
        if (null == vfx)
        {
            vfx = AssetManager.Instance.HandyLoad(VFX_PATH, typeof(GameObject)) as GameObject;
            if (vfx)
            {
                vfx = GameObject.Instantiate(vfx);
                vfx.transform.parent = this.monsterRoot.transform;
                vfx.transform.localPosition = Vector3.zero;
                vfx.transform.localScale = Vector3.one;
                vfx.gameObject.SetActive(true);
                Utils.SetLayer(vfx, LayerMask.NameToLayer("Actor"));
            }
        }
    }

    private void NormalMonsterBattleEventHandler(MonsterBattleData battleData)
    {
        // Only results for this monster's fortress and stage are kept.
        if (battleData != null && data.fortressID == battleData.castleID && data.stage == battleData.stage)
        {
            isPlayerWin = battleData.playerWin;
        }      
    }

    private void NewArriveAtPortalEventHandler(MonsterBehaviourData monsterData)
    {
        // Replaces this monster's data with the new record and carries over the scene transforms
        // and model object. The old fortress arrival time is read first, because data is
        // overwritten below.
        if (monsterData.stage == data.stage && monsterData.fortressID == data.fortressID)
        {
            long lastArriveFortTime = data.arriveAtFortressTime;
            monsterData.startPosition = data.startPosition;
            monsterData.fortressPosition = data.fortressPosition;
            monsterData.portal = data.portal;
            monsterData.monster = data.monster;
            data = monsterData;
            // Still walking to the fortress: wait for the remaining travel time, clamped to zero,
            // plus the attack time if a troop holds the fortress. For example, with arrival at
            // 200, now 195 and a troop present, the wait is 5 + 3 = 8 seconds.
            if (!arriveAtFortress)
            {
                float delay = lastArriveFortTime - NetServerTime.inst.ServerTimestamp;
                if (delay < 0)
                {
                    delay = 0;
                }
                if (DemonInvasionManager.Instance.HasTroopInFortress(data.fortressID))
                {
                    this.portalCoroutine = this.StartCoroutine(DelayToPortal(ATTACK_TIME + delay));
                }
                else
                {
                    this.portalCoroutine = this.StartCoroutine(DelayToPortal(delay));
                }
            }
            else
            {
                // Already at the fortress: wait out one attack if a troop is there, otherwise
                // leave for the portal at once.
                if (DemonInvasionManager.Instance.HasTroopInFortress(data.fortressID))
                {
                    this.portalCoroutine = this.StartCoroutine(DelayToPortal(ATTACK_TIME));
                }
                else
                {
                    ResetData();
                }
            }
        }
    }

    private IEnumerator DelayToPortal(float time)
    {
        yield return new WaitForSeconds(time);
        ResetData();
    }

    /// <summary>
    /// Unity's overloaded null check catches a destroyed controller that the tick event still
    /// calls.
    /// </summary>
    private void OnSecondUpdate(int time)
    {
        if (null == this)
        {
            return;
        }

        UpdateMonsterTime();

        // The first leg starts on the first tick after movement is allowed. Both durations and the
        // current endpoints are snapshotted here.
        if (!beginMove && CanStartMove())
        {
            beginMove = true;
            totalMoveTimeToFortress = toFortressDuration;
            totalMoveTimeToPortal = toPortalDuration;
            initStartPos = startPos;
            initTargetPos = targetPos;
            BeginMove();
        }
    }

    private bool CanStartMove()
    {
        bool canMove = false;
        // && binds tighter than ||, so movement is allowed for a spawn monster once server time
        // passes the invasion start, or at any time for a monster past the fortress.
        if (data.jobEvent == AlliancePVEJobEvent.JOB_INVASION_MONSTER_SPAWN && NetServerTime.inst.ServerTimestamp > data.startInvasionTime ||
            data.jobEvent == AlliancePVEJobEvent.JOB_INVASION_MONSTER_PASS_FORTRESS)
        {
            canMove = true;
        }
        return canMove;
    }

    private void UpdateMonsterInfo()
    {
        if (null == this)
        {
            return;
        }

        if (monsterInfo != null)
        {
            // The name comes from the type table by type and boss type. The count goes into the
            // localized template as parameter "0", and the level is shown as plain text.
            DemonInvadeMonsterTypeInfo info = ConfigManager.inst.DB_demonInvadeMonsterType.GetByType(monsterInfo.type, monsterInfo.bossType);
            if (info != null)
            {
                monsterName.text = info.LocName;
            }
            
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("0", data.monsterCount.ToString());
            amount.text = I2.Loc.ScriptLocalization.GetWithPara("monster_demon_invade_numbers", param, true);
            level.text = monsterInfo.level.ToString();
        }
    }

    private void UpdateMonsterTime()
    {
        // The countdown to the fortress shows only between the invasion start and the fortress
        // arrival time. It is hidden before and after, and for every other job event. The activity
        // checks avoid redundant SetActive calls.
        if (data.jobEvent == AlliancePVEJobEvent.JOB_INVASION_MONSTER_SPAWN)
        {
            if (NetServerTime.inst.ServerTimestamp > data.startInvasionTime && NetServerTime.inst.ServerTimestamp <= data.arriveAtFortressTime)
            {
                if (!time.gameObject.activeInHierarchy)
                {
                    time.gameObject.SetActive(true);
                }
               
                timeParam.Clear();
                timeParam.Add("0", Utils.FormatTime(data.arriveAtFortressTime - NetServerTime.inst.ServerTimestamp, true, true, true));
                time.text = I2.Loc.ScriptLocalization.GetWithPara("monster_demon_invade_arrive_time", timeParam, true);
            }
            else
            {
                if (time.gameObject.activeInHierarchy)
                    time.gameObject.SetActive(false);
            }
        }
        else
        {
            if (time.gameObject.activeInHierarchy)
                time.gameObject.SetActive(false);
        }
    }

    void Update()
    {
        // Stops all movement once this object is being destroyed or the invasion has ended.
        if (isDestroyed || DemonInvasionManager.Instance.GameOver)
        {
            return;
        }

        if (ts == TroopState.MoveToFortress)
        {
            // Progress can pass 1 on the last frame. Vector3.Lerp clamps it, and the arrival
            // branch then snaps to the exact target.
            double progress = (Time.time - beginMoveTime) / totalMoveTimeToFortress;
            transform.position = Vector3.Lerp(initStartPos, initTargetPos, (float)progress);
            if (Time.time - beginMoveTime >= totalMoveTimeToFortress)
            {
                transform.position = initTargetPos;
                arriveAtFortress = true;
                // On arrival the monster attacks only if a troop holds the fortress; otherwise it
                // waits idle for the portal event.
                if (DemonInvasionManager.Instance.HasTroopInFortress(data.fortressID))
                {
                    ts = TroopState.Attack;
                }
                else
                {
                    ts = TroopState.None;
                }

                if (null != path)
                {
                    GameObject.Destroy(path);
                    path = null;
                }
            }
        }

        // The state is reset before the coroutine starts, so the attack runs once. Because these
        // checks run in sequence, an attack chosen on arrival starts in the same frame.
        if (ts == TroopState.Attack)
        {
            ts = TroopState.None;
            attackCoroutine = this.StartCoroutine(this.AttackTarget());
        }
        if (ts == TroopState.MoveToPortal)
        {
            double progress = (Time.time - beginMoveTime) / totalMoveTimeToPortal;
            transform.position = Vector3.Lerp(initStartPos, initTargetPos, (float)progress);
            // Reaching the portal notifies the manager and destroys this object; OnDestroy then
            // unregisters it.
            if (Time.time - beginMoveTime >= totalMoveTimeToPortal)
            {
                ts = TroopState.None;
                arriveAtPortal = true;
                DemonInvasionManager.Instance.FireMonsterArriveAtPortalEvent();
                Destroy(this.gameObject);
            }
        }
    }

    /// <summary>
    /// Waits the given seconds, then raises the manager's arrive-at-portal event.
    /// </summary>
    private IEnumerator DelayFireMonsterHpChange(float time)
    {
        yield return new WaitForSeconds(time);
        DemonInvasionManager.Instance.FireMonsterArriveAtPortalEvent();
    }

    void CreatePath(Vector3 startPos, Vector3 targetPos)
    {
        // The path object is created once and reused for the second leg; it is drawn between the
        // given points relative to this object's parent.
        if (null == path)
        {
            path = MapUtils.Instantiate("Prefab/Kingdom/MarchPathEnemy");
        }
        MarchPathScroll scroll = path.GetComponent<MarchPathScroll>();
        if (scroll == null)
        {
            return;
        }
        
        scroll.SetPath(startPos, targetPos, transform.parent.transform);
        var x = path.transform.localPosition.x;
        var y = path.transform.localPosition.y;
        var z = path.transform.localPosition.z;   
        Utils.SetLayer(path, this.gameObject.layer);
    }

   
    /// <summary>
    /// Current position along the active leg, interpolated from server time. For example, with
    /// start (0,0), fortress (-40,20) and the trip half over, the result is (-20,10): the
    /// normalized direction supplies only the sign of each axis, and z is always 0. Before the
    /// invasion starts it is the spawn point. A spawn monster past its arrival time, or any other
    /// job event, falls through to Vector3.zero.
    /// </summary>
    private Vector3 startPos
    {
        get
        {
            Vector3 _startPos = new Vector3(0, 0, 0);
            float sX = data.startPosition.position.x;
            float sY = data.startPosition.position.y;
            
            float fX = data.fortressPosition.position.x;
            float fY = data.fortressPosition.position.y;

            float pX = data.portal.position.x;
            float pY = data.portal.position.y;
            
            int xFlag = 0;
            int yFlag = 0;
            Vector3 dir = Vector3.forward;
            if (data.jobEvent == AlliancePVEJobEvent.JOB_INVASION_MONSTER_SPAWN)
            {
                if (NetServerTime.inst.ServerTimestamp <= data.startInvasionTime)
                {
                    _startPos = data.startPosition.position;
                }
                else if (NetServerTime.inst.ServerTimestamp > data.startInvasionTime && NetServerTime.inst.ServerTimestamp <= data.arriveAtFortressTime)
                {
                    dir = data.fortressPosition.position - data.startPosition.position;
                    dir.Normalize();
                    if (dir.x >= 0)
                    {
                        xFlag = 1;
                    }
                    else
                    {
                        xFlag = -1;
                    }

                    if (dir.y >= 0)
                    {
                        yFlag = 1;
                    }
                    else
                    {
                        yFlag = -1;
                    }

                    float percent = (NetServerTime.inst.ServerTimestamp - data.startInvasionTime) * 1.0f / (data.arriveAtFortressTime - data.startInvasionTime);
                    float newX = sX + xFlag * percent * Mathf.Abs(fX - sX);
                    float newY = sY + yFlag * percent * Mathf.Abs(fY - sY);
                    _startPos = new Vector3(newX, newY, 0);
                }
            }
            else if (data.jobEvent == AlliancePVEJobEvent.JOB_INVASION_MONSTER_PASS_FORTRESS)
            {
                dir = data.portal.position - data.fortressPosition.position;
                dir.Normalize();
                if (dir.x >= 0)
                {
                    xFlag = 1;
                }
                else
                {
                    xFlag = -1;
                }

                if (dir.y >= 0)
                {
                    yFlag = 1;
                }
                else
                {
                    yFlag = -1;
                }

                float percent = (NetServerTime.inst.ServerTimestamp - data.beginMove2PortalTime) * 1.0f / (data.arriveAtPortalTime - data.beginMove2PortalTime);
                float newX = fX + xFlag * percent * Mathf.Abs(pX - fX);
                float newY = fY + yFlag * percent * Mathf.Abs(pY - fY);
                _startPos = new Vector3(newX, newY, 0);
            }
            return _startPos;
        }
    }

    /// <summary>
    /// Fortress for a spawn monster, portal for one past the fortress, otherwise Vector3.zero.
    /// </summary>
    private Vector3 targetPos
    {
        get
        {
            Vector3 _targetPos = new Vector3(0, 0, 0);
            if (data.jobEvent == AlliancePVEJobEvent.JOB_INVASION_MONSTER_SPAWN)
            {
                _targetPos = data.fortressPosition.position;
            }
            else if (data.jobEvent == AlliancePVEJobEvent.JOB_INVASION_MONSTER_PASS_FORTRESS)
            {
                _targetPos = data.portal.position;
            }
            return _targetPos;
        }
    }


    private void BeginMove()
    {
        if (isDestroyed)
        {
            return;
        }

        Vector3 direction = Vector3.forward;
        // The job event picks the leg and its path line. Any other event leaves the state
        // unchanged and faces forward.
        if (data.jobEvent == AlliancePVEJobEvent.JOB_INVASION_MONSTER_SPAWN)
        {
            ts = TroopState.MoveToFortress;
            CreatePath(data.startPosition.position, data.fortressPosition.position);
            direction = data.fortressPosition.position - data.startPosition.position;
        }
        else if (data.jobEvent == AlliancePVEJobEvent.JOB_INVASION_MONSTER_PASS_FORTRESS)
        {
            ts = TroopState.MoveToPortal;
            CreatePath(data.fortressPosition.position, data.portal.position);
            direction = data.portal.position - data.fortressPosition.position;
        }

        // Update measures this leg's progress against this time.
        beginMoveTime = Time.time;
        Vector2 intDir = MarchViewControler.CalcVector3(direction);
        if (null != animator)
        {
            data.monster.transform.localScale = new Vector3(Mathf.Abs(data.monster.transform.localScale.x) * (intDir.x > 0 ? -1 : 1), data.monster.transform.localScale.y, data.monster.transform.localScale.z);
            animator.SetInteger("x", (int)intDir.x);
            animator.SetInteger("y", (int)intDir.y);
            // Mode 2 is the walking pose, facing the same way as InitIdleState.
            animator.SetInteger("mode", 2);
        }
    }

    IEnumerator AttackTarget()
    {
        // Mode 3 is the attack pose. The monster is removed only if the battle event reported a
        // player win; otherwise it stays until the portal event moves it on.
        animator.SetInteger("mode", 3);

        yield return new WaitForSeconds(ATTACK_TIME);
        if (isPlayerWin)
        {
            Destroy(this.gameObject);   
        }
    }

    /// <summary>
    /// Releases everything SetUp and the movement created: the path, running coroutines, event
    /// subscriptions and the effect. The tick event is unsubscribed only while the oscillator still
    /// exists.
    /// </summary>
    public void ClearData()
    {
        if (null != path)
        {
            GameObject.Destroy(path);
            path = null;
        }

        if (moveCoroutine != null)
        {
            Utils.StopCoroutine(moveCoroutine);
            moveCoroutine = null;
        }

        if (attackCoroutine != null)
        {
            Utils.StopCoroutine(attackCoroutine);
            attackCoroutine = null;
        }

        if (Oscillator.IsAvailable)
        {
            Oscillator.Instance.secondEvent -= OnSecondUpdate;
        }

        if (portalCoroutine != null)
        {
            Utils.StopCoroutine(portalCoroutine);
            portalCoroutine = null;
        }

        DemonInvasionManager.Instance.normalMonsterBattleEvent -= NormalMonsterBattleEventHandler;
        DemonInvasionManager.Instance.newArriveAtPortalEvent -= NewArriveAtPortalEventHandler;

        DeleteVFX();
    }


    public void OnDestroy()
    {
        // Setting this first makes Update and BeginMove ignore any calls made during teardown.
        isDestroyed = true;
        DemonInvasionSystem.Instance.RemoveDestoryedMonster(this);
        // The manager forgets this monster by ID only when it left through the portal.
        if (arriveAtPortal)
        {
            DemonInvasionManager.Instance.RemoveDestoryedMonster(data.monsterID);
        }
        ClearData();
    }

    private enum TroopState
    {
        None = 0,
        MoveToFortress,
        MoveToPortal,
        Attack,
    }
}
