/*
 * Shows one special monster on a map slot and animates the player marches travelling to it and
 * back. Init finds this slot's monster entry by the GameObject's name, loads the monster prefab
 * asynchronously, reads protect and escape durations from game config and subscribes to a
 * per-second tick that drives the countdown and removes the monster once both windows have passed.
 * Manager events, subscribed in Awake and removed in Dispose, feed march data into two parallel
 * sets of uid-keyed dictionaries, one for outbound marches and one for returning ones. Update
 * moves each view toward its target, turns outbound arrivals into an attack coroutine, and
 * releases returning marches when they arrive.
 */
using System.Collections;
using System.Collections.Generic;
using UI;
using UnityEngine;

public class SpecialMonsterBehaviourController : MonoBehaviour
{
    /// <summary>
    /// Matched against toSlotID and fromSlotID of incoming march data, so this controller only
    /// reacts to marches for its own slot; it is also sent as slot_id in attack requests.
    /// </summary>
    public int slotID;

    // 特殊怪相关参数
    public U2DTextMesh specialName;
    public TextMesh specialLevel;
    public GameObject specialBanner;
    private const string MonsterPath = "Prefab/Pve/gold_monster";
    private float toMonsterTime = 10f;
    private const string bannerPath = "Prefab/UI/Dialogs/Activity/TroopBanner";
    /// <summary>
    /// Filled from game config in Init and compared with NetServerTime.ServerTimestamp minus
    /// createTime, so both are in the same unit as the server timestamp; a missing config row
    /// leaves the value at 0.
    /// </summary>
    private long protectTime;
    private long escapeTime;
    private long createTime;    // 魔物产生的时间，用于计时显示
    private int monsterId;
    private U2DTextMesh timerBar;
    private GameObject monster;
    /// <summary>
    /// Set by Dispose; Update, OnSecondEvent and ShiftAnimator return early once it is true.
    /// </summary>
    private bool isDestroyed;
    /// <summary>
    /// Set from the battle result for this slot and cleared in DestroyMonster; read once the attack
    /// animation ends to choose between the death and idle animations.
    /// </summary>
    private bool IsMonsterDead; // 怪物是否死亡

    /// <summary>
    /// Outbound marches go Move, then Attack, then None; returning marches go MoveBack, then None.
    /// </summary>
    private enum TroopState
    {
        None,
        Move,
        Attack,
        MoveBack,
    }

    private TroopState ts;

    // 向特殊怪发兵相关参数
    private Dictionary<long, MarchView> userMarchViews = new Dictionary<long, MarchView>();
    /// <summary>
    /// These outbound dictionaries, together with userMarchViews, are keyed by player uid, so at
    /// most one outbound view, path, start time and state exist per uid for this monster.
    /// </summary>
    private Dictionary<long, GameObject> userPaths = new Dictionary<long, GameObject>();
    private Dictionary<long, float> userBeginMoveTime = new Dictionary<long, float>();
    private Dictionary<long, TroopState> userTroopState = new Dictionary<long, TroopState>();

    // 从魔物返回的攻击部队
    private Dictionary<long, MarchView> userMarchViewsBack = new Dictionary<long, MarchView>();
    /// <summary>
    /// The returning set mirrors the outbound one, so an outbound and a returning march for the
    /// same uid can be on screen at once.
    /// </summary>
    private Dictionary<long, GameObject> userPathsBack = new Dictionary<long, GameObject>();
    private Dictionary<long, float> userBeginMoveTimeBack = new Dictionary<long, float>();
    private Dictionary<long, TroopState> userTroopStateBack = new Dictionary<long, TroopState>();

    /// <summary>
    /// Entries are added before the returning view is built and removed in ReleaseTroopBack when
    /// the march reaches its target.
    /// </summary>
    private List<AttckingSpecialMonsterBackData> fromCurMonsterMarches = new List<AttckingSpecialMonsterBackData>();  //玩家从怪攻击返回的属于该魔物的部队

    List<AttckingSpecialMonsterData> toCurMonsterMarches = new List<AttckingSpecialMonsterData>();                    //玩家向怪攻击的属于该魔物的部队

    // 堡垒和门
    List<Transform> fortresses;
    Transform portal;
    Vector3 startMarchPos;

    string monsterName;
    /// <summary>
    /// Offset length used by GetDeltaPosition, both for the attack action and for stopping outbound
    /// troops short of the monster.
    /// </summary>
    const float CITY_RADIUS = 1f;//城镇的半径
    /// <summary>
    /// Longer than the 3-second wait in PlayMonsterAndPlayerAnimation, which releases the outbound
    /// view before the delayed returning march is created.
    /// </summary>
    const float MOVE_BACK_DELAY = 3.5f;

    // 动画
    Animator monsterAnimator;
    GameObject protectVfx;  // 保护罩

    /// <summary>
    /// Only MoveBackCoroutine handles are stored here; Dispose stops them.
    /// </summary>
    List<Coroutine> cachedCorList = new List<Coroutine>();  // 攻击等协程列表

    /// <summary>
    /// Subscribing in Awake lets sync and new-march events reach this slot before Init runs;
    /// Dispose removes the same five handlers.
    /// </summary>
    private void Awake()
    {
        DemonInvasionManager.Instance.SyncUserFromSpecialMonsterMarchEvent += SyncUserFromSpecialMonsterMarchEventHandler;
        DemonInvasionManager.Instance.SyncUserToSpecialMonsterMarchEvent += SyncUserToSpecialMonsterMarchEventHandler;

        DemonInvasionManager.Instance.newUserMarchToSpecialMosterEvent += NewUserMarchToSpecialMosterEventHandler;
        DemonInvasionManager.Instance.newUserMarchFromSpecialMonsterEvent += NewUserMarchFromSpecialMonsterEventHandler;

        DemonInvasionManager.Instance.specialMonsterBattleEvent += SpecialMonsterBattleEventHandler;
    }

    /// <summary>
    /// If a march has been sent to a fortress, returns the position of the fortress recorded for
    /// the local player, with 1-based ids mapped to indices (id 3 gives AllForTressPos[2]);
    /// otherwise the portal. If the player has no entry, the origin is returned.
    /// </summary>
    Vector3 startPos
    {
        get
        {
            Vector3 pos = new Vector3(0, 0, 0);
            if (DemonInvasionManager.Instance.HasSendMarchToForetress)
            {
                Dictionary<long, long> dic = DemonInvasionManager.Instance.UserCurrentFortress;
                foreach (var item in dic)
                {
                    if (item.Key == PlayerData.inst.uid)
                        return DemonInvasionSystem.Instance.AllForTressPos[(int)item.Value - 1].position;
                }
            }
            else
            {
                return DemonInvasionSystem.Instance.PortalPos.position;
            }
            return pos;
        }
    }


    /// <summary>
    /// Opens the detail dialog only once the monster prefab has loaded, passing the timing values
    /// the dialog needs and OnSendMarchCallback as the send handler.
    /// </summary>
    public void OnClick()
    {
        Debug.Log("click but " + gameObject.name);
        // 打开代表特殊怪物的弹窗
        if (null != monster)
        {
            AlliancePVEMonsterDetailDialog.Parameter parameter = new AlliancePVEMonsterDetailDialog.Parameter();
            parameter.onSendMarchCallback = OnSendMarchCallback;
            parameter.monsterID = monsterId;
            parameter.createTime = createTime;
            parameter.protectTime = protectTime;
            parameter.escapeTime = escapeTime;
            parameter.xPos = transform.position.x;
            parameter.yPos = transform.position.y;
            UIManager.inst.OpenDlg("Activity/AlliancePVEMonsterDetailDialog", parameter, true, true, true);
        }
    }

    /// <summary>
    /// Uses the same name key that Init uses to find this slot's monster entry.
    /// </summary>
    public bool HaveSpecialMonster()
    {
        Hashtable monsters = ActivityManager.Instance.alliancePveData.SpecialMonsters;
        return monsters.ContainsKey(gameObject.name);
    }


    /// <summary>
    /// When the monster is already gone only a toast is shown and no request is sent; otherwise the
    /// request carries this slot, the current wave as stage and the chosen troops.
    /// </summary>
    void OnSendMarchCallback(Hashtable troops)
    {
        if (monster == null)
        {
            UIManager.inst.toast.Show(Utils.XLAT("toast_demon_invade_special_monster_disappear"));
            return;
        }
        startMarchPos = this.startPos;
        Hashtable hashtable = new Hashtable();
        hashtable.Add("slot_id", slotID);
        hashtable.Add("stage", DemonInvasionManager.Instance.CurrentWave); 
        hashtable.Add("troops", troops);
        DemonInvasionManager.Instance.SendAttackSpecialMonsterRequest(hashtable, OnAttackCallback, true);
    }

    void OnAttackCallback(bool ret, object data)
    {
        if (ret)
        {
        }
    }

    #region 监听事件

    /// <summary>
    /// 同步自己向金怪发送的部队
    /// </summary>
    void SyncUserToSpecialMonsterMarchEventHandler()
    {
        // 筛选出toSlotID为自己的数据，并添加到本地
        List<AttckingSpecialMonsterData> attackingSpecialMonsterDatas = DemonInvasionManager.Instance.attackingSpecialMonsterDatas;
        // Only marches aimed at this slot and not already tracked are added; Contains compares the
        // data objects themselves.
        for (int i = 0; i < attackingSpecialMonsterDatas.Count; i++)
        {
            // 防止返回的时候创建了多一个重复的部队
            if (attackingSpecialMonsterDatas[i].toSlotID == slotID && !toCurMonsterMarches.Contains(attackingSpecialMonsterDatas[i]))
            {
                toCurMonsterMarches.Add(attackingSpecialMonsterDatas[i]);
            }
        }
        // Every tracked march is rebuilt, including ones that already existed. The dictionaries
        // keep only the first view and path per uid, and the start time restarts.
        for (int i = 0; i < toCurMonsterMarches.Count; i++)
        {
            CreateMarchToSpecialMoster(toCurMonsterMarches[i]);
        }
    }

    /// <summary>
    /// Unity reports a destroyed component as equal to null, so a handler still attached after
    /// destruction returns here.
    /// </summary>
    void NewUserMarchToSpecialMosterEventHandler(AttckingSpecialMonsterData toSpecialMonsterMarch)
    {
        if (null == this)
            return;
        // The march is tracked and its view built at once; duplicates of an already tracked data
        // object are ignored.
        if (toSpecialMonsterMarch.toSlotID == slotID && !toCurMonsterMarches.Contains(toSpecialMonsterMarch))
        {
            toCurMonsterMarches.Add(toSpecialMonsterMarch);
            CreateMarchToSpecialMoster(toSpecialMonsterMarch);
        }
    }

    /// <summary>
    /// Rebuilds where an outbound march should be right now from its server start and end times,
    /// then starts the local animation from that point.
    /// </summary>
    void CreateMarchToSpecialMoster(AttckingSpecialMonsterData toSpecialMonsterMarch)
    {
        fortresses = DemonInvasionSystem.Instance.AllForTressPos;
        portal = DemonInvasionSystem.Instance.PortalPos;

        float leftTime = toSpecialMonsterMarch.endTime - NetServerTime.inst.ServerTimestamp;
        int fromCastleID = (int)toSpecialMonsterMarch.fromCastaleID;
        // A castle id of 0 means the march left from the portal; any other id is a 1-based
        // fortress index.
        Vector3 startPos = fromCastleID == 0 ? portal.position : fortresses[fromCastleID - 1].position;

        // 计算当前位置
        Vector3 curDir = this.transform.position - startPos;
        curDir.Normalize();
        int xSign = 0;
        int ySign = 0;
        // A sign per axis combined with the absolute distance gives the signed offset; start
        // (0,0), monster (4,-2) and percent 0.5 give curPos (2,-1).
        if (curDir.x >= 0)
            xSign = 1;
        else
            xSign = -1;
        if (curDir.y >= 0)
            ySign = 1;
        else
            ySign = -1;
        // Elapsed fraction of the server-side march; start 100, end 120 and now 110 give 0.5. It
        // is not clamped here.
        float percent = (NetServerTime.inst.ServerTimestamp - toSpecialMonsterMarch.startTime) * 1f / (toSpecialMonsterMarch.endTime - toSpecialMonsterMarch.startTime);
        float curX = startPos.x + xSign * Mathf.Abs(this.transform.position.x - startPos.x) * percent;
        float curY = startPos.y + ySign * Mathf.Abs(this.transform.position.y - startPos.y) * percent;
        Vector3 curPos = new Vector3(curX, curY,0);

        // Stored on the shared data object because Update moves from curPos over leftTime using
        // these values.
        toSpecialMonsterMarch.curPos = curPos;
        toSpecialMonsterMarch.leftTime = leftTime;

        // The troop view starts at curPos while the path line is drawn from the march's real
        // origin to the monster.
        this.BeginMove("MyArmy", toSpecialMonsterMarch.uid, leftTime, startPos, curPos, toSpecialMonsterMarch.troops);
    }

    void NewUserMarchFromSpecialMonsterEventHandler(AttckingSpecialMonsterBackData fromSpecialMonsterMarch)
    {
        if (null == this)
            return;
        // Only returning marches from this slot that are not yet tracked are handled.
        if (fromSpecialMonsterMarch.fromSlotID == slotID && !fromCurMonsterMarches.Contains(fromSpecialMonsterMarch))
        {
            //先等怪物的攻击击飞玩家，然后再创建新的返回部队，延迟几秒来模拟效果
            if (!IsMonsterDisappear && userMarchViews.ContainsKey(fromSpecialMonsterMarch.uid))
            {
                Coroutine cor = StartCoroutine(MoveBackCoroutine(fromSpecialMonsterMarch));
                cachedCorList.Add(cor);
            }
            else
            {
                fromCurMonsterMarches.Add(fromSpecialMonsterMarch);
                CreateMarchFromSpecialMonster(fromSpecialMonsterMarch);
            }
        }
    }

    /// <summary>
    /// The duplicate check ran before the wait, and the march is added only after the delay, so the
    /// same data object arriving again within those seconds is not seen as tracked.
    /// </summary>
    IEnumerator MoveBackCoroutine(AttckingSpecialMonsterBackData fromSpecialMonsterMarch)
    {
        yield return new WaitForSeconds(MOVE_BACK_DELAY);
        // Stops the attack sound started in AttackTarget.
        AudioManager.Instance.StopSound("sfx_march_attacking");
        fromCurMonsterMarches.Add(fromSpecialMonsterMarch);
        CreateMarchFromSpecialMonster(fromSpecialMonsterMarch);
    }

    /// <summary>
    /// Same filtering as the outbound sync, then every tracked returning march is rebuilt; existing
    /// views and paths are kept by InitTroops and CreatePath, and only the local start time
    /// restarts.
    /// </summary>
    void SyncUserFromSpecialMonsterMarchEventHandler()
    {
        // 筛选出fromSlotID为自己的数据，并添加到本地
        List<AttckingSpecialMonsterBackData> attackingSpecialMonsterBackDatas = DemonInvasionManager.Instance.attackingSpecialMonsterBackDatas;
        for (int i = 0; i < attackingSpecialMonsterBackDatas.Count; i++)
        {
            // 防止返回的时候创建了多一个重复的部队
            if (attackingSpecialMonsterBackDatas[i].fromSlotID == slotID && !fromCurMonsterMarches.Contains(attackingSpecialMonsterBackDatas[i]))
            {
                fromCurMonsterMarches.Add(attackingSpecialMonsterBackDatas[i]);
            }
        }
        for (int i = 0; i < fromCurMonsterMarches.Count; i++)
        {
            CreateMarchFromSpecialMonster(fromCurMonsterMarches[i]);
        }
    }

    /// <summary>
    /// Mirror of CreateMarchToSpecialMoster: the march runs from the monster to its destination,
    /// with destination id 0 meaning the portal and other ids 1-based fortresses.
    /// </summary>
    void CreateMarchFromSpecialMonster(AttckingSpecialMonsterBackData fromSpecialMarch)
    {
        fortresses = DemonInvasionSystem.Instance.AllForTressPos;
        portal = DemonInvasionSystem.Instance.PortalPos;

        float leftTime = fromSpecialMarch.endTime - NetServerTime.inst.ServerTimestamp;
        int toCastleID = (int)fromSpecialMarch.toCastleID;
        Vector3 targetPos = toCastleID == 0 ? portal.position : fortresses[toCastleID - 1].position;

        // 计算当前位置
        Vector3 curDir = targetPos - this.transform.position;
        curDir.Normalize();
        int xSign = 0;
        int ySign = 0;
        if (curDir.x >= 0)
            xSign = 1;
        else
            xSign = -1;
        if (curDir.y >= 0)
            ySign = 1;
        else
            ySign = -1;
        // Same elapsed-fraction calculation as for outbound marches, measured from the monster's
        // position.
        float percent = (NetServerTime.inst.ServerTimestamp - fromSpecialMarch.startTime) * 1f / (fromSpecialMarch.endTime - fromSpecialMarch.startTime);
        float curX = this.transform.position.x + xSign * Mathf.Abs(targetPos.x - this.transform.position.x) * percent;
        float curY = this.transform.position.y + ySign * Mathf.Abs(targetPos.y - this.transform.position.y) * percent;
        Vector3 curPos = new Vector3(curX, curY,0);

        // targetPos is stored as well because Update moves returning views toward it.
        fromSpecialMarch.curPos = curPos;
        fromSpecialMarch.targetPos = targetPos;
        fromSpecialMarch.leftTime = leftTime;

        // moveBack is true here so InitTroops and CreatePath use the returning dictionaries.
        this.MoveBack("MyArmy", fromSpecialMarch.uid, leftTime, targetPos, curPos, fromSpecialMarch.troops, true);
    }

    /// <summary>
    /// A later result for the same slot overwrites the flag, so a loss after a win sets it back to
    /// false.
    /// </summary>
    void SpecialMonsterBattleEventHandler(MonsterBattleData battleResult)
    {
        if (battleResult == null)
            return;
        // Results for other slots are ignored.
        if (battleResult.slotID == slotID)
        {
            IsMonsterDead = battleResult.playerWin;
        }
    }
    #endregion

    /// <summary>
    /// 初始化迷雾上显示特殊怪的信息
    /// </summary>
    public void Init()
    {
        // The fortress and portal references and the move time are refreshed on every call, even
        // when the method returns early below.
        fortresses = DemonInvasionSystem.Instance.AllForTressPos;
        portal = DemonInvasionSystem.Instance.PortalPos;
        toMonsterTime = DemonInvasionManager.Instance.PlayerMoveTime;

        Hashtable monsters = ActivityManager.Instance.alliancePveData.SpecialMonsters;
        if (monsters == null)
            return;
        if (!monsters.ContainsKey(gameObject.name))
            return;
        // Returns when the monster is already loaded, so a second Init for the same entry does not
        // load it twice.
        if (monster != null)
            return;
        var item = monsters[gameObject.name] as Hashtable;
        // int.Parse throws if monster_id is not numeric, while ctime uses the Try form.
        monsterId = int.Parse(item["monster_id"].ToString());
        createTime = Utils.TryParseLong(item, "ctime");

        // The callback instantiates the monster under this transform and caches its Animator and
        // shield effect; the name banner is shown only when both the monster row and its type row
        // exist.
        AssetManager.Instance.LoadAsync(MonsterPath, (UnityEngine.Object obj, bool bSuccess) =>
        {
            AssetManager.Instance.UnLoadAsset(MonsterPath);
            monster = Utils.DuplicateGOB(obj as GameObject, transform);
            monsterAnimator = monster.GetComponentInChildren<Animator>();
            // protectVfx is switched on and off every second by OnSecondEvent.
            protectVfx = monster.transform.FindChild("fx_protect").gameObject;

            DemonInvadeMonsterMainInfo monsterInfo = ConfigManager.inst.DB_demonInvadeMonsterMain.Get(monsterId);
            DemonInvadeMonsterTypeInfo typeInfo = monsterInfo != null ? ConfigManager.inst.DB_demonInvadeMonsterType.GetByType(monsterInfo.type, monsterInfo.bossType) : null;
            if (monsterInfo != null && typeInfo != null)
            {
                specialBanner.SetActive(true);
                // The field copy is used as the destination text for outbound march banners;
                // before this runs it is still null, which adds nothing when concatenated.
                string monsterName = typeInfo.LocName;
                specialName.text = monsterName;
                this.monsterName = monsterName;
                specialLevel.text = monsterInfo.level.ToString();
            }
        });

        // If a config row is missing the related duration stays 0, which makes that window end
        // immediately in OnSecondEvent.
        GameConfigInfo golden_monster_protect_time_Infos = ConfigManager.inst.DB_GameConfig.GetData("demon_invade_golden_monster_protect_time");
        if (golden_monster_protect_time_Infos != null)
        {
            protectTime = golden_monster_protect_time_Infos.ValueLong;
        }

        GameConfigInfo golden_monster_escape_time_Infos = ConfigManager.inst.DB_GameConfig.GetData("demon_invade_golden_monster_escape_time");
        if (golden_monster_escape_time_Infos != null)
        {
            escapeTime = golden_monster_escape_time_Infos.ValueLong;
        }

        // Removed again in Dispose.
        Oscillator.Instance.secondEvent += OnSecondEvent;

        // The timer text is only assigned here; OnSecondEvent writes the countdown into it.
        timerBar = transform.FindChild("timerbar").GetComponent<U2DTextMesh>();
        timerBar.gameObject.SetActive(true);
    }

    /// <summary>
    /// 创建行军线
    /// </summary>
    /// <param name="uid"></param>
    /// <param name="startPos"></param>
    /// <param name="targetPos"></param>
    void CreatePath(long uid, Vector3 startPos, Vector3 targetPos, bool moveBack)
    {
        // Builds one march line prefab; SetPath receives this transform along with the two end
        // points.
        GameObject path = MapUtils.Instantiate("Prefab/Kingdom/MarchPathPlayer");
        MarchPathScroll scroll = path.GetComponent<MarchPathScroll>();
        if (scroll == null)
            return;
        scroll.SetPath(startPos, targetPos, transform);
        float x = path.transform.localPosition.x;
        float y = path.transform.localPosition.y;
        float z = path.transform.localPosition.z;
        // The path takes this object's layer so it renders with the monster slot.
        Utils.SetLayer(path, gameObject.layer);
        // If a path already exists for this uid and direction, the new path object is destroyed
        // rather than stored in the dictionary.
        if (moveBack)
        {
            // Returning and outbound paths are kept apart, so a uid can have one of each.
            if (!userPathsBack.ContainsKey(uid))
            {
                userPathsBack.Add(uid, path);
            }
            else
            {
                GameObject.Destroy(path);
            }
        }
        else
        {
            if (!userPaths.ContainsKey(uid))
            {
                userPaths.Add(uid, path);
            }
            else
            {
                GameObject.Destroy(path);
            }
        }
    }

    /// <summary>
    /// The troop view is created to move from curPos to this monster, and the path line is drawn
    /// from the march origin to the monster.
    /// </summary>
    void BeginMove(string name, long uid, float endTime, Vector3 startPos, Vector3 curPos, Hashtable troops,bool moveBack = false)
    {
        // InitTroops does nothing when a view for this uid already exists.
        InitTroops(name, uid, endTime, curPos, transform.position,troops, moveBack);
        // State is recorded only the first time. The local start restarts on each call, because
        // curPos and leftTime are measured from now.
        if (!userTroopState.ContainsKey(uid))
        {
            userTroopState.Add(uid, TroopState.Move);
        }
        if (!userBeginMoveTime.ContainsKey(uid))
        {
            userBeginMoveTime.Add(uid, Time.time);
        }
        else
        {
            userBeginMoveTime[uid] = Time.time;
        }
        CreatePath(uid, startPos, transform.position, moveBack);
    }

    /// <summary>
    /// Returning counterpart of BeginMove: the view moves from curPos to targetPos and the path
    /// runs from the monster to targetPos.
    /// </summary>
    void MoveBack(string name, long uid, float endTime, Vector3 targetPos, Vector3 curPos, Hashtable troops,bool moveBack = false)
    {
        InitTroops(name, uid, endTime, curPos, targetPos, troops, moveBack);
        // The same rule applies to returning marches.
        if (!userTroopStateBack.ContainsKey(uid))
        {
            userTroopStateBack.Add(uid, TroopState.MoveBack);
        }
        if (!userBeginMoveTimeBack.ContainsKey(uid))
        {
            userBeginMoveTimeBack.Add(uid, Time.time);
        }
        else
        {
            userBeginMoveTimeBack[uid] = Time.time;
        }
        CreatePath(uid, transform.position, targetPos, moveBack);
    }

    /// <summary>
    /// True before the async load completes and after DestroyMonster.
    /// </summary>
    bool IsMonsterDisappear
    {
        get
        {
            // Unity's null comparison also counts a destroyed monster object as null.
            return monster == null ? true : false;
        }
    }

    /// <summary>
    /// Skipped entirely after Dispose or once the manager reports the game is over.
    /// </summary>
    void Update()
    {
        if (isDestroyed || DemonInvasionManager.Instance.GameOver)
            return;

        // 去往魔物的部队
        for (int i = 0; i < toCurMonsterMarches.Count; i++)
        {
            long uid = toCurMonsterMarches[i].uid;
            // Only marches in the Move state are animated; Attack and None are handled below or
            // ignored.
            if (userTroopState.ContainsKey(uid) && userTroopState[uid] == TroopState.Move)
            {
                // Local elapsed time over the remaining duration; leftTime 8 with 2 s elapsed
                // gives 0.25. Vector3.Lerp clamps t to the range 0 to 1.
                double percent = (Time.time - userBeginMoveTime[uid]) / toCurMonsterMarches[i].leftTime;
                userMarchViews[uid].transform.position = Vector3.Lerp(toCurMonsterMarches[i].curPos, transform.position, (float)percent);
                // On arrival the view snaps onto the monster; if the monster is gone the march is
                // released, otherwise it switches to Attack.
                if (Time.time - userBeginMoveTime[uid] >= toCurMonsterMarches[i].leftTime)
                {
                    userMarchViews[uid].transform.position = transform.position;
                    if (IsMonsterDisappear)
                    {
                        userTroopState[uid] = TroopState.None;
                        ReleaseTroop(toCurMonsterMarches[i].uid);
                    }
                    else
                    {
                        userTroopState[uid] = TroopState.Attack;
                    }
                }
            }
            // 只在怪物在的时候执行
            if (!IsMonsterDisappear && userTroopState.ContainsKey(uid) && userTroopState[uid] == TroopState.Attack)
            {
                userTroopState[uid] = TroopState.None;
                StartCoroutine(PlayMonsterAndPlayerAnimation(uid));
            }
        }

        // 从魔物攻下来返回的部队
        for (int i = 0; i < fromCurMonsterMarches.Count; i++)
        {
            long uid = fromCurMonsterMarches[i].uid;
            // Returning views are released as soon as they reach targetPos; there is no attack
            // phase.
            if (userTroopStateBack.ContainsKey(uid) && userTroopStateBack[uid] == TroopState.MoveBack)
            {
                double percent = (Time.time - userBeginMoveTimeBack[uid]) / fromCurMonsterMarches[i].leftTime;
                userMarchViewsBack[uid].transform.position = Vector3.Lerp(fromCurMonsterMarches[i].curPos, fromCurMonsterMarches[i].targetPos, (float)percent);
                if (Time.time - userBeginMoveTimeBack[uid] >= fromCurMonsterMarches[i].leftTime)
                {
                    userMarchViewsBack[uid].transform.position = fromCurMonsterMarches[i].targetPos;
                    userTroopStateBack[uid] = TroopState.None;
                    ReleaseTroopBack(uid);
                }
            }
        }
    }

    /// <summary>
    /// Plays the monster attack and the troop action together, waits 3 s, releases the outbound
    /// view, then plays death or idle depending on the battle result recorded for this slot.
    /// </summary>
    IEnumerator PlayMonsterAndPlayerAnimation(long uid)
    {
        PlayMonsterAnimation("Attack");
        AttackTarget(uid);
        yield return new WaitForSeconds(3f);
        ReleaseTroop(uid);
        if (IsMonsterDead)
        {
            StartCoroutine(MonsterDeadAnimation());
        }
        else
        {
            PlayMonsterAnimation("Idle");
        }
    }

    /// <summary>
    /// The death clip gets 1.15 s before the monster object is destroyed.
    /// </summary>
    IEnumerator MonsterDeadAnimation()
    {
        PlayMonsterAnimation("Death");
        yield return new WaitForSeconds(1.15f);
        DestroyMonster();
    }

    /// <summary>
    /// Does nothing when no Animator was found on the loaded monster.
    /// </summary>
    void PlayMonsterAnimation(string clip)
    {
        if (null != monsterAnimator)
        {
            monsterAnimator.Play(clip);
        }
    }

    /// <summary>
    /// Builds a child object carrying an ArmyView, a click collider and a text banner, then defers
    /// creating the troop models until the view's Init callback runs.
    /// </summary>
    void InitTroops(string name, long uid, float endTime, Vector3 startPos, Vector3 targetPos, Hashtable userTroops, bool moveBack)
    {
        // Early return keeps one view per uid and direction, which also makes repeated sync
        // rebuilds reuse the existing view.
        if ((moveBack ? userMarchViewsBack : userMarchViews).ContainsKey(uid))
            return;
        GameObject go = new GameObject();
        go.transform.parent = transform;
        go.transform.localPosition = Vector3.zero;
        MarchView marchView = go.AddComponent<ArmyView>();
        if (moveBack)
        {
            if (!userMarchViewsBack.ContainsKey(uid))
            {
                userMarchViewsBack.Add(uid, marchView);
            }
        }
        else
        {
            if (!userMarchViews.ContainsKey(uid))
            {
                userMarchViews.Add(uid, marchView);
            }
        }
        go.name = name;
        BoxCollider collider = go.AddComponent<BoxCollider>();
        ///behind, 偏移到地图外，让行军背景在军队以下。
        Vector3 dir = transform.position - startPos;
        // z is zeroed so the offset stays in the map plane before it is normalised.
        dir.z = 0;
        dir = dir.normalized;
        // The collider is moved one unit back toward where the march came from.
        collider.center = -dir;

        // Gives a 2-unit cube around that shifted centre.
        collider.size = Vector3.one * 2f;

        var bannerPrefab = AssetManager.Instance.HandyLoad(bannerPath, null);
        var bnOb = Utils.DuplicateGOB(bannerPrefab as GameObject, go.transform);
        TroopBanner troopBanner = go.AddComponent<TroopBanner>();
        troopBanner.info = bnOb.GetComponent<U2DTextMesh>();
        // The banner text is shifted by the same backward offset as the collider.
        troopBanner.info.transform.localPosition -= dir;
        troopBanner.info.gameObject.SetActive(false);
        // 处理文字显示
        string targetDesc = string.Empty;
        if (moveBack)
        {
            // On every path that reaches here with moveBack set, the march is added to
            // fromCurMonsterMarches first, so Find locates it by uid.
            AttckingSpecialMonsterBackData item = fromCurMonsterMarches.Find(t =>
            {
                return t.uid == uid;
            });
            // Destination id 0 shows the portal text; other ids fill the stronghold number into
            // the localised string.
            if (item.toCastleID == 0)
            {
                targetDesc = Utils.XLAT("battle_report_demon_invade_portal");
            }
            else
            {
                Dictionary<string, string> desc = new Dictionary<string, string>();
                desc.Add("0", item.toCastleID.ToString());
                targetDesc = I2.Loc.ScriptLocalization.GetWithPara("demon_invade_stronghold_num", desc);
            }
        }
        else
        {
            targetDesc = monsterName;
        }
        // Banner lines are the marching label, the sender's user name and the destination.
        troopBanner.info.text = I2.Loc.ScriptLocalization.Get("id_rally_marching") + "\n<color=#C1C1C1FF>" + DB.DBManager.inst.DB_User.Get(uid).userName + "</color>\n<color=#45C1FFFF>To: " + targetDesc+ "</color>";
        // Troop models are built only after the march view finishes its own initialisation.
        marchView.Init(() => { this.GenerateTroops(uid, endTime, marchView, startPos, targetPos, userTroops,moveBack); });
    }

    /// <summary>
    /// Converts the troop table into a MarchViewControler.Data with troop units, dragon info and
    /// positions, then sets up the view.
    /// </summary>
    void GenerateTroops(long uid, float endTime, MarchView marchView, Vector3 startPos, Vector3 targetPos, Hashtable userTroops, bool moveBack)
    {
        MarchViewControler.Data marchViewData = new MarchViewControler.Data();
        // march
        DB.TroopsInfo troopInfo = new DB.TroopsInfo();
        troopInfo.troops = new Dictionary<string, Unit>();
        Hashtable hashtable = userTroops;
        if (hashtable != null)
        {
            // Each key is a unit id and each value a count; entries whose id is not in the unit
            // config or whose count is not an integer are skipped.
            IEnumerator enumerator = hashtable.Keys.GetEnumerator();
            while (enumerator.MoveNext())
            {
                string key = enumerator.Current.ToString();
                Unit_StatisticsInfo statisticsInfo = ConfigManager.inst.DB_Unit_Statistics.GetData(key);
                string countStr = hashtable[enumerator.Current].ToString();
                int count = 0;
                if (statisticsInfo != null && int.TryParse(countStr, out count))
                {
                    Unit item = new Unit(statisticsInfo.Type, statisticsInfo.Troop_Tier, count);
                    troopInfo.troops.Add(statisticsInfo.ID, item);
                }
            }
        }
        marchViewData.troops = troopInfo;
        //dragon
        DB.DragonData dragonData = DB.DBManager.inst.DB_Dragon.Get(PlayerData.inst.uid);
        if (dragonData != null)
        {
            DB.MarchData marchData = new DB.MarchData();
            DB.DragonInfo dragonInfo = new DB.DragonInfo
            {
                level = dragonData.Level,
                tendency = dragonData.tendency
            };
            marchData.dragon = dragonInfo;
            marchViewData.marchData = marchData;
        }
        //position
        marchViewData.startPosition = startPos;
        marchViewData.endPosition = targetPos;

        // 移动到的目标位置，军队置为-1 行军带获得中间值
        Vector3 point = Vector3.zero;
        // Returning marches stop exactly at targetPos; outbound marches are pulled back by
        // CITY_RADIUS along the march direction via CalcPoint with -1.
        if (moveBack)
        {
            point = targetPos;
        }
        else
        {
            point = CalcPoint(uid, marchViewData.endPosition, -1);
        }
        marchViewData.moveTargetPosition = point;

        // Times are relative: 0 to the remaining duration, matching the local animation in Update.
        marchViewData.startTime = 0;
        marchViewData.endTime = endTime;
        // When setup finishes the view is shown at the start point, turned along its direction and
        // moved to the Actor layer; all animators under this object are re-enabled 0.5 s later.
        marchView.Setup(marchViewData, true, () =>
        {
            if (marchView != null)
            {
                marchView.Show();
                marchView.transform.position = marchViewData.startPosition;
                marchView.Rotate(marchViewData.dirV3);
                Utils.SetLayer(marchView.gameObject, LayerMask.NameToLayer("Actor"));
                Utils.ExecuteInSecs(0.5f, () => { this.ShiftAnimator(true); });
            }
        });
    }

    /// <summary>
    /// Requires an outbound view for uid. The troop performs its action toward the monster offset
    /// by CITY_RADIUS, the attack sound starts, and the view moves to the Tile layer.
    /// </summary>
    void AttackTarget(long uid)
    {
        float radius = 0f;
        Vector3 deltaPos = GetDeltaPosition(uid, out radius);

        AudioManager.Instance.PlaySound("sfx_march_attacking", false);
        userMarchViews[uid].Action(0, deltaPos, radius);
        Utils.SetLayer(userMarchViews[uid].gameObject, LayerMask.NameToLayer("Tile"));
    }

    /// <summary>
    /// Offsets point by the delta from GetDeltaPosition scaled by dir; with dir -1 and a delta of
    /// (1,0), (10,0) becomes (9,0).
    /// </summary>
    Vector3 CalcPoint(long uid, Vector3 point, int dir = 1)
    {
        //防止重叠
        Vector3 retValue;
        float radius = 0f;
        Vector3 deltaPos = GetDeltaPosition(uid, out radius);
        retValue = point + dir * (deltaPos);
        return retValue;
    }

    /// <summary>
    /// Requires an outbound view for uid. The unit direction from the view's start to end position
    /// is scaled by CITY_RADIUS; start (0,0) and end (3,4) give (0.6,0.8) and radius 1.
    /// </summary>
    Vector3 GetDeltaPosition(long uid, out float radius)
    {
        Vector3 dir = userMarchViews[uid].Data.endPosition - userMarchViews[uid].Data.startPosition;
        dir.Normalize();
        radius = CITY_RADIUS;

        Vector3 deltaPos = dir * radius;
        return deltaPos;
    }

    /// <summary>
    /// Affects every Animator under this object, including the monster's, not only the march views.
    /// </summary>
    public void ShiftAnimator(bool sts)
    {
        if (isDestroyed)
            return;
        Animator[] animators = GetComponentsInChildren<Animator>();
        if (animators != null)
        {
            for (int i = 0; i < animators.Length; i++)
            {
                animators[i].enabled = sts;
            }
        }
    }


    /// <summary>
    /// Disposes and destroys the outbound view and path, drops its start time and state, then
    /// removes the first tracked outbound march with this uid; keys that are absent are skipped.
    /// </summary>
    void ReleaseTroop(long uid)
    {
        if (userMarchViews.ContainsKey(uid))
        {
            if (null != userMarchViews[uid] && null != userMarchViews[uid].gameObject)
            {
                userMarchViews[uid].Dispose();
                GameObject.Destroy(userMarchViews[uid].gameObject);
                userMarchViews[uid] = null;
            }
            userMarchViews.Remove(uid);
        }
        if (userPaths.ContainsKey(uid))
        {
            if (null != userPaths[uid])
            {
                GameObject.Destroy(userPaths[uid]);
                userPaths[uid] = null;
            }
            userPaths.Remove(uid);
        }
        if (userBeginMoveTime.ContainsKey(uid))
        {
            userBeginMoveTime.Remove(uid);
        }
        if (userTroopState.ContainsKey(uid))
        {
            userTroopState.Remove(uid);
        }

        AttckingSpecialMonsterData item = null;
        for (int i = 0; i < toCurMonsterMarches.Count; i++)
        {
            if (toCurMonsterMarches[i].uid == uid)
            {
                item = toCurMonsterMarches[i];
                break;
            }
        }
        if (item != null)
        {
            toCurMonsterMarches.Remove(item);
        }
    }

    /// <summary>
    /// Returning counterpart of ReleaseTroop, working on the Back dictionaries and
    /// fromCurMonsterMarches.
    /// </summary>
    void ReleaseTroopBack(long uid)
    {
        if (userMarchViewsBack.ContainsKey(uid))
        {
            if (null != userMarchViewsBack[uid] && null != userMarchViewsBack[uid].gameObject)
            {
                userMarchViewsBack[uid].Dispose();
                GameObject.Destroy(userMarchViewsBack[uid].gameObject);
                userMarchViewsBack[uid] = null;
            }
            userMarchViewsBack.Remove(uid);
        }
        if (userPathsBack.ContainsKey(uid))
        {
            if (null != userPathsBack[uid])
            {
                GameObject.Destroy(userPathsBack[uid]);
                userPathsBack[uid] = null;
            }
            userPathsBack.Remove(uid);
        }
        if (userBeginMoveTimeBack.ContainsKey(uid))
        {
            userBeginMoveTimeBack.Remove(uid);
        }
        if (userTroopStateBack.ContainsKey(uid))
        {
            userTroopStateBack.Remove(uid);
        }

        AttckingSpecialMonsterBackData item = null;
        for (int i = 0; i < fromCurMonsterMarches.Count; i++)
        {
            if (fromCurMonsterMarches[i].uid == uid)
            {
                item = fromCurMonsterMarches[i];
                break;
            }
        }
        if (item != null)
        {
            fromCurMonsterMarches.Remove(item);
        }
    }

    /// <summary>
    /// Disposes and destroys every view and path in both directions; the dictionaries and the
    /// tracked march lists are not changed here.
    /// </summary>
    public void ReleaseTroops()
    {
        foreach (var item in userMarchViews)
        {
            if (item.Value != null)
            {
                if (item.Value.gameObject != null)
                {
                    item.Value.Dispose();
                    GameObject.Destroy(item.Value.gameObject);
                }
            }
        }
        foreach (var item in userPaths)
        {
            if (item.Value != null)
            {
                GameObject.Destroy(item.Value);
            }
        }


        foreach (var item in userMarchViewsBack)
        {
            if (item.Value != null)
            {
                if (item.Value.gameObject != null)
                {
                    item.Value.Dispose();
                    GameObject.Destroy(item.Value.gameObject);
                }
            }
        }
        foreach (var item in userPathsBack)
        {
            if (item.Value != null)
            {
                GameObject.Destroy(item.Value);
            }
        }
    }

    /// <summary>
    /// isDestroyed is set first so Update, OnSecondEvent and ShiftAnimator stop, then views and the
    /// monster are removed, every subscription is undone and pending return coroutines are stopped.
    /// </summary>
    public void Dispose()
    {
        isDestroyed = true;
        ReleaseTroops();
        DestroyMonster();
        Oscillator.Instance.secondEvent -= OnSecondEvent;

        DemonInvasionManager.Instance.SyncUserFromSpecialMonsterMarchEvent -= SyncUserFromSpecialMonsterMarchEventHandler;
        DemonInvasionManager.Instance.SyncUserToSpecialMonsterMarchEvent -= SyncUserToSpecialMonsterMarchEventHandler;

        DemonInvasionManager.Instance.newUserMarchToSpecialMosterEvent -= NewUserMarchToSpecialMosterEventHandler;
        DemonInvasionManager.Instance.newUserMarchFromSpecialMonsterEvent -= NewUserMarchFromSpecialMonsterEventHandler;

        DemonInvasionManager.Instance.specialMonsterBattleEvent -= SpecialMonsterBattleEventHandler;

        for (int i = 0; i < cachedCorList.Count; i++)
        {
            Utils.StopCoroutine(cachedCorList[i]);
            cachedCorList[i] = null;
        }
    }

    /// <summary>
    /// After this IsMonsterDisappear is true, so outbound marches that arrive later are released
    /// instead of attacking, and returning marches appear without the delay.
    /// </summary>
    void DestroyMonster()
    {
        createTime = 0;
        IsMonsterDead = false;
        if (null != monster)
        {
            UnityEngine.GameObject.Destroy(monster);
            monster = null;
        }
        if (null != timerBar)
        {
            timerBar.gameObject.SetActive(false);
        }
        if (null != specialBanner)
        {
            specialBanner.SetActive(false);
        }
    }

    /// <summary>
    /// With createTime 1000, protectTime 300 and escapeTime 600: at 1100 the protect countdown
    /// shows 200, at 1500 the escape countdown shows 400, and at 1901 the monster is removed.
    /// </summary>
    void OnSecondEvent(int time)
    {
        if (isDestroyed)
            return;
        if (null != protectVfx)
        {
            // The shield uses a strict comparison while the text below uses less-or-equal, so at
            // exactly createTime + protectTime the shield is already off but the protect countdown
            // still shows zero.
            if (NetServerTime.inst.ServerTimestamp - createTime < protectTime)
            {
                protectVfx.SetActive(true);
            }
            else
            {
                protectVfx.SetActive(false);
            }
        }
        // 计时
        // 没过保护时间
        if (NetServerTime.inst.ServerTimestamp - createTime <= protectTime)
        {
            string timeStr = Utils.FormatTime(createTime + protectTime - NetServerTime.inst.ServerTimestamp, false, false, true);
            Dictionary<string, string> desc = new Dictionary<string, string>();
            desc.Add("0", timeStr);
            timerBar.text = I2.Loc.ScriptLocalization.GetWithPara("monster_demon_invade_protect_time", desc);
        }
        // 过保护时间，没超过逃脱时间
        else if (NetServerTime.inst.ServerTimestamp > (createTime + protectTime) && NetServerTime.inst.ServerTimestamp <= (createTime + protectTime + escapeTime))
        {
            string timeStr = Utils.FormatTime(createTime + protectTime + escapeTime - NetServerTime.inst.ServerTimestamp, false, false, true);
            Dictionary<string, string> desc = new Dictionary<string, string>();
            desc.Add("0", timeStr);
            timerBar.text = I2.Loc.ScriptLocalization.GetWithPara("monster_demon_invade_excape_time", desc);
        }
        else//过逃脱时间侧移除Monster
        {
            DestroyMonster();
        }
    }

    /// <summary>
    /// 由于把金怪单独放在怪物层而非actor层，所以目前无法被射线碰撞到，
    /// 想要获得目前金怪上己方所有军队实例，并选中，目前的办法为获取部队实例交给外部处理
    /// 后续可以优化改成射线碰撞或其他选中方式，将类似Touch方法的代码放到土块地图的对应的台阶位置
    /// 地图上自己的军队会选中该怪物
    /// </summary>
    public Transform GetMyTroop()
    {
        // The outbound view is preferred; the returning view is used only when no outbound one
        // exists, and null is returned when the local player has neither.
        if (userMarchViews.ContainsKey(PlayerData.inst.uid))
        {
            return userMarchViews[PlayerData.inst.uid].transform;
        }
        if (userMarchViewsBack.ContainsKey(PlayerData.inst.uid))
        {
            return userMarchViewsBack[PlayerData.inst.uid].transform;
        }
        return null;
    }
}
