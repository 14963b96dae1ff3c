/*
 * Drives one step of an in-game tutorial as an overlay, in either an NPC speech mode or a
 * click-highlight mode. Assigning Data through Open either starts the NPC presentation at once or
 * clears the target, so that the once-per-second OnUpdate poll searches for the Data.parent
 * object; two named steps instead locate a map farm or monster in a coroutine. Once a target is
 * known, BeginAnimations may first move a camera and then calls Init to lay out the mask, arrow
 * and click trigger. Clicks are passed on by raycast to the UI underneath, and Close saves the
 * tutorial progress and invokes onFinished.
 */
using Spine;
using Spine.Unity;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UI;

public class TutorialDialog : MonoBehaviour , ITutorial
{
    public enum Mode
    {
        NPC,
        CLICK,
    }

    public UIWidget clickTriger;
    public GameObject arrow;
    public UI2DSprite mask;
    public GameObject npcGroup;
    public GameObject clickGroup;
    public UITexture npcImage;
    public SpineGenerator spineGenerator;

    public bool lockClick;

    /// <summary>
    /// Extra pixels added to both mask dimensions at the peak of the ping-pong pulse that Init
    /// starts, reached over scaletime seconds.
    /// </summary>
    public int scalesize = 30;
    public float scaletime = 0.5f;
    /// <summary>
    /// Duration in seconds of the NPC group's alpha fade from 1 to 0, which CloseDialogAnim runs
    /// before Close.
    /// </summary>
    public float npcmovetime = 1.0f;

    const string path = "Prefab/UI/Dialogs/Tutorial/";
    const string targetPath = "CityMap/MapRoot/buildings/activity";

    /// <summary>
    /// Map coordinates passed to MiniMapCamera.GetAjustedPos to get the camera destination in the
    /// mini-map branch of BeginAnimations.
    /// </summary>
    const int wonderXPos = 640;
    const int wonderYPos = 1280;

    Mode curMode = Mode.NPC;
    bool findAnimation = true;
    Vector3 cacheHeadPos = Vector3.zero;
    Vector3 cacheBottomPos = Vector3.zero;

    /// <summary>
    /// Fallback NPC texture that Init uses only when Data.npcImage is empty and no spineGenerator
    /// exists; the CN define picks the variant without the _show suffix.
    /// </summary>
    protected string npcImagePath
    {
        get
        {
            if(CustomDefine.IsCNDefine())
                return "Texture/STATIC_TEXTURE/tutorial_npc_07";
            return "Texture/STATIC_TEXTURE/tutorial_npc_07_show";
        }
    }
    
    Transform _curTarget;

    public Transform CurTarget
    {
        get
        {
            return _curTarget;
        }
        // The cached name doubles as a state flag. A non-null _curTargetName stops OnUpdate
        // polling and makes Update keep the click group over the target; assigning null starts
        // polling again.
        set
        {
            _curTarget = value;
            _curTargetName = null == _curTarget ? null : _curTarget.name;
        }
    }

    private string _curTargetName;

    /// <summary>
    /// Pointing CurTarget at this dialog's own transform keeps the poll idle until the Data setter
    /// clears it for CLICK mode.
    /// </summary>
    void Awake()
    {
        Oscillator.Instance.secondEvent += OnUpdate;
        CurTarget = transform;
        npcGroup.SetActive(false);
        clickGroup.SetActive(false);
    }

    void OnDestroy()
    {
        // Unsubscribes only while the Oscillator still exists. The step-name prefix before the dot
        // then picks a follow-up hint: for example, Tutorial_merlin_tower.3 mounts a hint on
        // Data.parent. Names without exactly one dot get no hint.
        if (Oscillator.IsAvailable)
        {
            Oscillator.Instance.secondEvent -= OnUpdate;
            string[] splitName = Data.name.Split('.');
            if (splitName.Length != 2)
                return;
            if (splitName[0] == "Tutorial_activity_center")
            {
                ShowDragonSoulHint();
            }
            if (splitName[0] == "Tutorial_merlin_tower")
            {
                ShowCommonHint(Data.parent);
            }
            if (splitName[0] == "Tutorial_building_statue")
            {
                ShowCommonHint(Data.parent);
            }
        }
    }

    void Init(float time)
    {
        // The bg collider blocks touches behind the overlay only when the step sets lockClick;
        // Close turns it back on.
        transform.FindChild("bg").GetComponent<BoxCollider>().enabled = Data.lockClick;
        spineGenerator = null;
        curMode = Data.mode;
        if (curMode == Mode.NPC)
        {
            npcGroup.SetActive(true);
            clickGroup.SetActive(false);

            if (null != spineGenerator)
                spineGenerator.gameObject.SetActive(false);
            
            // NPC art comes from Data.npcImage when it is given: npcImage 3 outside the CN define
            // loads tutorial_npc_3_show, while the CN define loads tutorial_npc.
            if (!string.IsNullOrEmpty(Data.npcImage))
            {
                string npcImagePath = CustomDefine.IsCNDefine() ? "Texture/STATIC_TEXTURE/tutorial_npc" : ("Texture/STATIC_TEXTURE/tutorial_npc_" + Data.npcImage + "_show");
                BuilderFactory.Instance.HandyBuild((UIWidget)this.npcImage, npcImagePath, null, true,false,string.Empty);
            }
            else if (null != spineGenerator)
            {
                string path = "Prefab/Spine/npc_female";
                spineGenerator.gameObject.SetActive(true);
                spineGenerator.spineobjectpath = path;
                spineGenerator.StartLoad();
            }
            else if (null != npcImage)
            {
                npcImage.gameObject.SetActive(true);
                BuilderFactory.Instance.HandyBuild((UIWidget)this.npcImage, npcImagePath, null, true,false,string.Empty);
            }

            npcGroup.GetComponentInChildren<INPCMode>().SeedData(Data.npcText);
    
            // Resets every widget in the NPC group to full opacity, undoing an earlier fade.
            NPCGroupFadeout(1.0f);
        }
        else if (curMode == Mode.CLICK)
        {
            npcGroup.SetActive(false);
            clickGroup.SetActive(true);
            arrow.transform.localPosition = Data.arrowPos;
            arrow.transform.localRotation = Data.arrowRot;
            arrow.transform.localScale = Data.arrowScale;
            mask.width = (int)Data.maskSize.x;
            mask.height = (int)Data.maskSize.y;
            // Ping-pongs a value between 0 and scalesize. iTween calls ScaleAnimation by name with
            // that value, so the mask pulses around maskSize.
            Hashtable hash = iTween.Hash("from", 0, "to", scalesize, "time", scaletime, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.pingPong, "onupdate", "ScaleAnimation");
            iTween.ValueTo(gameObject, hash);
            // Places the click group over the target, and z of -1 puts it in front. Update repeats
            // this every frame so the group follows a moving target.
            NGUIMath.OverlayPosition(clickGroup.transform, CurTarget);
            var pos = clickGroup.transform.localPosition;
            pos.z = -1;
            clickGroup.transform.localPosition = pos;
            clickTriger.transform.localPosition = Data.ctPos;
            clickTriger.width = (int)Data.ctSize.x;
            clickTriger.height = (int)Data.ctSize.y;
            // The collider must be resized after the width and height change so that the tap area
            // matches the trigger's new size.
            clickTriger.ResizeCollider();
        }
    }

    /// <summary>
    /// Mounts a hint on the fixed activity building path and starts the tip counter; nothing
    /// happens if that object is absent.
    /// </summary>
    void ShowDragonSoulHint()
    {
        var dragonKnight = GameObject.Find(targetPath);
        if (null != dragonKnight)
        {
            LinkerHub.Instance.MountHint(dragonKnight.transform, 0);
            LinkerHub.Instance.StartTipCount();
        }
    }

    void ShowCommonHint(string parent)
    {
        var target = GameObject.Find(parent);
        if (target != null)
        {
            LinkerHub.Instance.MountHint(target.transform, 0);
        }
    }

    void ShowJoinAllianceGuide()
    {
    }

    int timer = 0;
    private TutorialData _data;

    /// <summary>
    /// Polls once per Oscillator second while no target name is cached. A Data.parent containing
    /// PublicHUD counts as visible when the public HUD is shown; other targets count when active in
    /// the hierarchy. Misses count up consecutively and reset on success. With a timeout of 7 the
    /// step is skipped on the eighth missed tick, and names allowed by CanSkipDirectlyWhenNoTarget
    /// are skipped on the first.
    /// </summary>
    void OnUpdate(int delta)
    {
        if (null != _curTargetName)
            return;
        var target = GameObject.Find(Data.parent);
        bool active = false;
        if (null != target)
        {
            if (Data.parent.Contains("PublicHUD"))
            {
                active = UIManager.inst.publicHUD.IsShow; 
            }
            else
            {
                active = target.activeInHierarchy;
            }
        }
        int timeout = (!CanSkipDirectlyWhenNoTarget(Data.name)) ? 7 : 0;
        if (active)
        {
            timer = 0;
            // Setting CurTarget caches the name, so this poll stops after the first hit.
            CurTarget = target.transform;
            BeginAnimations();
        }
        else
        {
            timer++;
            if (timer > timeout)
            {
                ForceSkipProcess();
                TutorialManager.Instance.Terminate();
            }
        }
    }
    
    void Update()
    {
        // While a target is cached, CLICK mode re-places the click group over it each frame.
        // Otherwise Update only watches for a SkeletonAnimation under spineGenerator.
        if (null != _curTargetName)
        {
            if (curMode == Mode.CLICK)
            {
                NGUIMath.OverlayPosition(clickGroup.transform, CurTarget);
                var pos = clickGroup.transform.localPosition;
                pos.z = -1;
                clickGroup.transform.localPosition = pos;
            }
            return;
        }
        if (findAnimation && null != spineGenerator)
        {
            SkeletonAnimation animation = spineGenerator.GetComponentInChildren<SkeletonAnimation>();
            if (null != animation)
            {
                findAnimation = false;
            }
        }
    }

    /// <summary>
    /// Callback for the pulse tween. For example, maskSize 200x100 with value 15 gives a 215x115
    /// mask; the int casts truncate.
    /// </summary>
    void ScaleAnimation(float value)
    {
        mask.width = (int)(Data.maskSize.x + value);
        mask.height = (int)(Data.maskSize.y + value);
    }

    /// <summary>
    /// These steps get a zero timeout in OnUpdate, so a single missed tick skips them.
    /// </summary>
    bool CanSkipDirectlyWhenNoTarget(string tutorialName)
    {
        return tutorialName == "Tutorial_avalon_artifact.2" || tutorialName == "Tutorial_building_statue.2" || tutorialName == "dragon_knight_tutorial_make_equipment.6";
    }

    /// <summary>
    /// Only Tutorial_kingdom.3 and testb_Tutorial_monster.3 search the map for their target; other
    /// CLICK steps rely on OnUpdate polling Data.parent.
    /// </summary>
    void UglyHardCode()
    {
        if ("Tutorial_kingdom.3" == Data.name)
        {
            StartCoroutine(BeginFindFarm());
        }
        if ("testb_Tutorial_monster.3" == Data.name)
        {
            StartCoroutine(BeginFindMonster());
        }
    }

    /// <summary>
    /// Waits frame by frame until PVP mode, then moves the map to the farm or sawmill nearest the
    /// city. After one second it builds an empty GameObject on the Tile layer at that tile's
    /// position to serve as the highlight target. Setting CurTarget also stops OnUpdate polling.
    /// With no such tile, the step is marked finished and the tutorial is terminated.
    /// </summary>
    IEnumerator BeginFindFarm()
    {
        while (GameEngine.Instance.CurrentGameMode != GameEngine.GameMode.PVPMode)
        {
            yield return null;
        }
        var cor = PlayerData.inst.playerCityData.cityLocation;
        var td = PVPMapData.MapData.GetSingleNearFarmOrSwamill(cor);
        if (null != td)
        {
            PVPSystem.Instance.Map.GotoLocation(td.Location);
            yield return new WaitForSeconds(1.0f);
            var go = new GameObject();
            go.transform.parent = PVPSystem.Instance.Map.Resources;
            go.transform.localPosition = td.Position;
            go.transform.localScale = Vector3.one;
            go.layer = LayerMask.NameToLayer("Tile");
            CurTarget = go.transform;
            Init(0.0f);
        }
        else
        {
            Debug.LogError("can not find farm!!!");
            ForceSkipProcess();
            TutorialManager.Instance.Terminate();
        }
    }

    IEnumerator BeginFindMonster()
    {
        while (GameEngine.Instance.CurrentGameMode != GameEngine.GameMode.PVPMode)
        {
            yield return null;
        }
        var cor = PlayerData.inst.playerCityData.cityLocation;
        var td = PVPMapData.MapData.GetSingleNearMonster(cor);
        if (null != td)
        {
            PVPSystem.Instance.Map.GotoLocation(td.Location);
            // The tile's asset appears only after the map moves, so the target cannot be taken
            // until the asset exists.
            while (null == td.TileView.TileAsset)
            {
                yield return null;
            }
            CurTarget = td.TileView.TileAsset.transform;
            Init(0.0f);
        }
        else
        {
            Debug.LogError("can not find monster!!!");
            ForceSkipProcess();
            TutorialManager.Instance.Terminate();
        }
    }

    void RemoveHardCodeDelegate()
    {
    }

    public void OnTrigerClicked()
    {
        this.SendRay(UICamera.currentTouch.pos);
    }

    /// <summary>
    /// Hides the tutorial layer so the raycast reaches the UI underneath, delivers OnClick to the
    /// hit object, and then restores the layer. The dialog closes only if the hit object has an
    /// instance method named OnClick, has a UIEventTrigger with onClick set, or ForceSkip agrees. A
    /// miss leaves the dialog open.
    /// </summary>
    private void SendRay(Vector2 pos)
    {
        bool shouldClose = false;
        TutorialManager.Instance.ActiveTutorialLayer(false);
        if (UICamera.Raycast(pos))
        {
            UICamera.hoveredObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
            UIEventTrigger trigger = UICamera.hoveredObject.GetComponent<UIEventTrigger>();
            System.Reflection.BindingFlags flgs = System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
            bool found = false;
            MonoBehaviour[] coms = UICamera.hoveredObject.GetComponents<MonoBehaviour>();
            foreach (var c in coms)
            {
                var ms = c.GetType().GetMethods(flgs);
                foreach (var m in ms)
                {
                    if (m.Name == "OnClick")
                    {
                        found = true;
                    }
                }
            }
            // Short-circuit order matters here: ForceSkip, which closes a dialog for
            // Tutorial_kingdom.5, runs only when neither of the other checks succeeded.
            shouldClose = found || (null != trigger && null != trigger.onClick) || ForceSkip();
        }
        TutorialManager.Instance.ActiveTutorialLayer(true);
        if (shouldClose)
        {
            CloseDialogAnim();
        }
    }

    bool ForceSkip()
    {
        if ("Tutorial_kingdom.5" == Data.name)
        {
            UIManager.inst.CloseDlg(null);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Tutorial_kingdom.2 ignores taps until the game is in PVP mode and PVPSystem is ready; every
    /// other NPC step closes on tap.
    /// </summary>
    public void OnNPCGroupClicked()
    {
        if ("Tutorial_kingdom.2" == Data.name)
        {
            if (GameEngine.Instance.CurrentGameMode == GameEngine.GameMode.PVPMode && PVPSystem.Instance.IsReady)
            {
                CloseDialogAnim();
            }
            else
            {
                return;
            }
        } 
        else
        {
            CloseDialogAnim();
        }
    }

    public void OnClickGroupClicked()
    {
        // Clicks are dropped in low-resolution mode. Otherwise the ray is cast at the trigger's
        // screen position rather than at the touch point.
        if (TutorialManager.Instance.Resolution == TutorialManager.ResolutionMode.LowRes)
        {
            return;
        }
        var pos = UIManager.inst.ui2DOverlayCamera.WorldToScreenPoint(clickTriger.transform.position);
        SendRay(pos);
    }

    /// <summary>
    /// NPC steps and steps marked ignoreCamera lay out at once; the others tween a camera first and
    /// call Init when the tween ends.
    /// </summary>
    public void BeginAnimations()
    {
        if (Data.ignoreCamera || Data.mode == Mode.NPC)
        {
            Init(0.0f);
        }
        else if (Data.isMiniMapCamera)
        {
            MiniMapCamera root = MiniMapSystem.Instance.TheCamera;
            Camera cam = root.GetComponent<Camera>();
            Vector3 pos = root.GetAjustedPos(wonderXPos, wonderYPos);
            TweenPosition move = TweenPosition.Begin(cam.gameObject, Data.smoothTime, pos);
            // Clearing first drops callbacks left on a reused tween. The this/gameObject check
            // uses Unity's destroyed-object equality, so a dialog closed mid-tween is not laid
            // out.
            move.onFinished.Clear();
            move.onFinished.Add(new EventDelegate(() =>
            {
                if (null != this && null != gameObject)
                {
                    Init(0.0f);
                    move.onFinished.Clear();
                }
            }));
        }
        else
        {
            CityCamera root = UIManager.inst.cityCamera;
            UICamera cam = root.GetComponent<UICamera>();
            // For example, a smoothTime of 0.5 gives 0.5 × 121 / 361 ≈ 0.168.
            root.zoomSmoothFactor = Data.smoothTime * 121f / 19f / 19f;
            root.TargetZoom = Data.cityCameraZoom;
            // The boundary is off so the tween can reach cameraPos past the usual limits; it is
            // turned back on when the tween finishes.
            root.UseBoundary = false;
            var move = TweenPosition.Begin(cam.gameObject, Data.smoothTime, Data.cameraPos);
            move.onFinished.Clear();
            move.onFinished.Add(new EventDelegate(() =>
            {
                if (null != UIManager.inst.cityCamera)
                {
                    UIManager.inst.cityCamera.UseBoundary = true;
                }
                if (null != this && null != gameObject)
                {
                    Init(0.0f);
                    move.onFinished.Clear();
                }
            }));
        }
    }

    /// <summary>
    /// Marks as finished the first pipeline whose step list has an entry containing this step's
    /// name prefix; Tutorial_kingdom.3, for example, matches via Tutorial_kingdom. Only that
    /// pipeline is saved, and names without exactly one dot do nothing.
    /// </summary>
    private void ForceSkipProcess()
    {
        string[] splitName = Data.name.Split('.');
        if (splitName.Length != 2)
            return;
        foreach (var cell in NewTutorial.Instance.DataSource.pipeline)
        {
            for (int i = 0; i < cell.Value.Count; i++)
            {
                if (!cell.Value[i].Contains(splitName[0]))
                    continue;
                string progress = "finished";
                NewTutorialRecord tutorialRecord = NewTutorial.Instance.GetNewRecord();
                if (tutorialRecord.currentProcess.ContainsKey(cell.Key))
                {
                    tutorialRecord.currentProcess[cell.Key] = progress;
                }
                else
                {
                    tutorialRecord.currentProcess.Add(cell.Key, progress);
                }
                tutorialRecord.DebugLog();
                NewTutorial.Instance.SetTutorialProgress(tutorialRecord);
                return;
            }
        }
    }

    /// <summary>
    /// Advances every pipeline that contains this exact step name to the following step, or to
    /// finished when it is the last step. For example, list [a.1, a.2, a.3] with a.2 stores a.3.
    /// Unlike ForceSkipProcess, it keeps scanning after a match.
    /// </summary>
    private void NewRecordProgress()
    {
        foreach (var cell in NewTutorial.Instance.DataSource.pipeline)
        {
            if (cell.Value.Contains(Data.name))
            {
                int index = cell.Value.IndexOf(Data.name);
                string progress = null;
                if (index == cell.Value.Count - 1)
                {
                    progress = "finished";
                }
                else
                {
                    progress = cell.Value[index + 1];
                }
                NewTutorialRecord tutorialRecord = NewTutorial.Instance.GetNewRecord();
                if (tutorialRecord.currentProcess.ContainsKey(cell.Key))
                {
                    tutorialRecord.currentProcess[cell.Key] = progress;
                }
                else
                {
                    tutorialRecord.currentProcess.Add(cell.Key, progress);
                }
                tutorialRecord.DebugLog();
                NewTutorial.Instance.SetTutorialProgress(tutorialRecord);
            }
        }
    }
    /// <summary>
    /// NPC mode fades the group's alpha from 1 to 0 over npcmovetime and closes on completion;
    /// CLICK mode closes at once.
    /// </summary>
    public void CloseDialogAnim()
    {
        if (curMode == Mode.NPC)
        {
            UIRoot uiRoot = UIManager.inst.uiRoot;
            float nGUIY = uiRoot.manualHeight / 2;
            Hashtable hash = iTween.Hash("from", 1, "to", 0, "time", npcmovetime, "easetype", "Linear", "onupdate", "NPCGroupFadeout", "oncomplete", "OnFadeoutComplete");
            iTween.ValueTo(gameObject, hash);
        }
        else if (curMode == Mode.CLICK)
        {
            Close();
        }
    }

    void ShiftNpcGroupBoxCollider(bool v)
    {
        BoxCollider[] colliders = npcGroup.GetComponentsInChildren<BoxCollider>();
        for (int i = 0; i < colliders.Length; i++)
        {
            colliders[i].enabled = v;
        }
    }
    void ShiftClickGroupBoxCollider(bool v)
    {
        BoxCollider[] colliders = clickGroup.GetComponentsInChildren<BoxCollider>();
        for (int i = 0; i < colliders.Length; i++)
        {
            colliders[i].enabled = v;
        }
    }

    /// <summary>
    /// Sets the same alpha on every widget under the NPC group. It is used both to reset to 1 and
    /// as the fade tween's callback.
    /// </summary>
    void NPCGroupFadeout(float value)
    {
        var ws = npcGroup.GetComponentsInChildren<UIWidget>();
        foreach (var w in ws)
        {
            w.alpha = value;
        }
    }

    void OnFadeoutComplete()
    {
        Close();
    }
    /// <summary>
    /// Entry point from the tutorial system; all setup happens in the Data setter.
    /// </summary>
    public void Open(Parameter orgParam)
    {
        Data = orgParam.td;
    }

    /// <summary>
    /// Stopping iTween ends the ping-pong pulse and any fade. Progress is saved before onFinished
    /// is invoked.
    /// </summary>
    public void Close()
    {
        transform.FindChild("bg").GetComponent<BoxCollider>().enabled = true;
        npcGroup.SetActive(false);
        clickGroup.SetActive(false);
        iTween.Stop(gameObject);
        NewRecordProgress();
        if (null != onFinished)
        {
            onFinished();
        }
    }

    public TutorialData Data
    {
        get
        {
            return _data;
        }
        // Assigning Data starts the step, so _data must be stored before BeginAnimations or
        // UglyHardCode read it. CLICK mode clears CurTarget, which restarts the OnUpdate search.
        set
        {
            _data = value;
            if (Data.mode == Mode.NPC)
            {
                BeginAnimations();
            }
            else
            {
                CurTarget = null;
                UglyHardCode();
            }
        }
    }

    public Action onFinished { get; set; }

    public void ResetSelf()
    {
    }

    public class Parameter
    {
        public TutorialData td;
    }
}
