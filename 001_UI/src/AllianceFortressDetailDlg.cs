/*
 * Shows the detail dialog for one alliance fortress tile. On open it focuses the map camera on the
 * fortress, asks for the troop capacity (and, for the player's own alliance, member info), and
 * subscribes to fortress and march database events. Those callbacks only raise a dirty flag, which
 * Update turns into at most one UpdateUI per frame. UpdateUI redraws the info panel, title, hint
 * and demolish button, and reloads the slot container only when the shown marches change. Removing
 * the fortress closes the dialog, and demolishing passes through up to three confirmations before
 * the take-back request is sent.
 */
using I2.Loc;
using UI;
using DB;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System.Text;

public class AllianceFortressDetailDlg : Dialog
{
    /// <summary>
    /// Carries the fortress record, its coordinate and its tile data into OnOpen, which copies them
    /// into the private fields.
    /// </summary>
    public class Parameter : Dialog.DialogParameter
    {
        public AllianceFortressData allianceFrotressData;
        public Coordinate cor;
        public TileData tileData;
    }

    public AllianceFortressInfo info;

    public AllianceFortressSlotContainer container;

    public UILabel title;

    public UILabel hint;

    public UIWidget m_FocusTarget;

    public UIButton demolishBtn;

    /// <summary>
    /// Holds the IDs of non-scout marches that were in the fortress slots at the last check.
    /// NeedUpdateMarchSlot compares the current list against it and then replaces it.
    /// </summary>
    private List<long> reinforceMarchIDList = new List<long>();

    private TileData _tileData;
    private Coordinate fortressCor;
    private AllianceFortressData allianceFrotressData;

    /// <summary>
    /// Set by callbacks and consumed in Update, so several events arriving in one frame cause a
    /// single redraw.
    /// </summary>
    private bool _uiDirty;

    /// <summary>
    /// Set in OnDestroy so that a pending UpdateUI does nothing once the component is gone.
    /// </summary>
    private bool isDestroy;

    /// <summary>
    /// Forces a container reload when a shown march changes but the set of march IDs stays the
    /// same.
    /// </summary>
    private bool _forceUpdateMarchSlot;

    public override void OnOpen(UIControler.UIParameter orgParam)
    {
        base.OnOpen(orgParam);

        // When the parameter is not a Parameter, the fields keep whatever values they already had.
        var data = orgParam as Parameter;
        if (data != null)
        {
            allianceFrotressData = data.allianceFrotressData;
            fortressCor = data.cor;
            _tileData = data.tileData;
        }

        var PosPoint = PVPMapData.MapData.ConvertTileKXYToWorldPosition(fortressCor);
        (PVPSystem.Instance as PVPSystem).Map.FocusTile(PosPoint, m_FocusTarget, 0);
        UIManager.inst.CloseKingdomTouchCircle();

        // Both branches mark the UI dirty once the max troop count has loaded, so the first full
        // draw waits for that callback. Only the own-alliance branch also requests member info.
        if (PlayerData.inst.allianceId == allianceFrotressData.allianceId)
        {
            Hashtable postData = new Hashtable();
            postData["alliance_id"] = PlayerData.inst.allianceId;
            MessageHub.inst.GetPortByAction("Alliance:getAllianceMemberInfo").SendRequest(postData);
            AllianceBuildUtils.LoadMaxTroopCount(allianceFrotressData, false, delegate
           {
               _uiDirty = true;
           });
        }
        else
        {
            AllianceBuildUtils.LoadMaxTroopCount(allianceFrotressData, false, delegate
            {
                _uiDirty = true;
            });
        }
        // Subscribes only after the fields are set, because every handler reads
        // allianceFrotressData. OnClose removes the same three handlers.
        AddEventHandler();
    }

    void OnDestroy()
    {
        isDestroy = true;
    }

    public override void OnClose(UIControler.UIParameter orgParam)
    {
        base.OnClose(orgParam);
        Clear();
        RemoveEventHandler();
    }

    public void OnCloseHandler()
    {
        UIManager.inst.CloseDlg();
    }

    void Clear()
    {
        info.Clear();
        container.Clear();
    }

    /// <summary>
    /// Redraws at most once per frame, and only when some callback has marked the UI dirty.
    /// </summary>
    void Update()
    {
        if (_uiDirty)
        {
            _uiDirty = false;
            UpdateUI();
        }
    }

    /// <summary>
    /// Returns true when the current list is empty, differs in count, or holds an ID missing from
    /// the cached list. As a side effect it stores the new list. For example, cached [5,7] and
    /// current [7,5] gives false, while a current list of [5] gives true.
    /// </summary>
    bool NeedUpdateMarchSlot
    {
        get
        {
            bool needUpdate = false;

            List<long> tempReinforceMarchIDList = GetMarchSlotNeedShow();
            if (tempReinforceMarchIDList.Count <= 0)
                needUpdate = true;

            if (reinforceMarchIDList.Count != tempReinforceMarchIDList.Count)
            {
                needUpdate = true;
            }
            else
            {
                foreach (var marchID in tempReinforceMarchIDList)
                {
                    if (!reinforceMarchIDList.Contains(marchID))
                    {
                        needUpdate = true;
                        break;
                    }
                }
            }

            reinforceMarchIDList = tempReinforceMarchIDList;

            return needUpdate;
        }
    }

    /// <summary>
    /// Keeps slot IDs that have a march record whose type is not scout, in slot order.
    /// </summary>
    List<long> GetMarchSlotNeedShow()
    {
        var result = new List<long>();
        List<long> slotData = AllianceBuildUtils.GetSlotData(allianceFrotressData);
        for(int i = 0; i < slotData.Count; ++i)
        {
            var _marchData = DBManager.inst.DB_March.Get(slotData[i]);
            if (_marchData != null && _marchData.type != DB.MarchData.MarchType.scout)
            {
                result.Add(_marchData.marchId);
            }
        }
        return result;
    }

    void UpdateUI()
    {
       if(this.isDestroy)
        {
            return;
        }

       // Closes the dialog if the fortress at this coordinate is no longer in the database.
       if(DBManager.inst.DB_AllianceFortress.GetDataByCoordinate(fortressCor) == null)
        {
            OnCloseHandler();
            return;
        }

        info.SeedData(fortressCor, allianceFrotressData);

        // NeedUpdateMarchSlot is evaluated first, so the cached ID list is refreshed even when the
        // force flag is already set.
        if (NeedUpdateMarchSlot || _forceUpdateMarchSlot)
        {
            _forceUpdateMarchSlot = false;
            container.SetData(allianceFrotressData, _tileData);
        }

        title.text = GetTitle();
        hint.text = GetHintByState(allianceFrotressData.State);
        UpdateDemolishBtnState();
    }

    /// <summary>
    /// Marks the UI dirty and shows the super-defend toast.
    /// </summary>
    void OnTileDataUpdate(object data)
    {
        _uiDirty = true;

        SuperDefendPayload.Instance.ShowSuperDefendToast();

    }

    /// <summary>
    /// Builds "(acronym)name" and omits either part when its lookup fails. For example, acronym
    /// "ABC" with name "Fort" gives "(ABC)Fort".
    /// </summary>
    string GetTitle()
    {
        DB.AllianceData allianceInfo = DBManager.inst.DB_Alliance.Get(allianceFrotressData.allianceId);
        StringBuilder result = new StringBuilder();
        if (allianceInfo != null)
        {
            result.Append("(" + allianceInfo.allianceAcronym + ")");
        }

        AllianceBuildingStaticInfo conf  = ConfigManager.inst.DB_AllianceBuildings.Get(allianceFrotressData.ConfigId);
        if(conf != null)
        {
            result.Append(Utils.XLAT(conf.BuildName));
        }
        return result.ToString();
    }

    /// <summary>
    /// The button is enabled only for members of the fortress's own alliance who pass
    /// HasRightToDemolish.
    /// </summary>
    void UpdateDemolishBtnState()
    {
        bool hasRight = false;
        if (PlayerData.inst.allianceId == allianceFrotressData.allianceId)
        {
            hasRight = AllianceBuildUtils.HasRightToDemolish();
        }
        else
        {
            hasRight = false;
        }

        demolishBtn.isEnabled = hasRight;
    }


    void AddEventHandler()
    {
        DBManager.inst.DB_AllianceFortress.onDataUpdate += OnFortressUpdated;
        DBManager.inst.DB_AllianceFortress.onDataRemoved += OnFortressRemoved;
        DBManager.inst.DB_March.onDataChanged += OnMarchDataUpdated;
    }


    void RemoveEventHandler()
    {
        DBManager.inst.DB_AllianceFortress.onDataUpdate -= OnFortressUpdated;
        DBManager.inst.DB_AllianceFortress.onDataRemoved -= OnFortressRemoved;
        DBManager.inst.DB_March.onDataChanged -= OnMarchDataUpdated;
    }

    /// <summary>
    /// Matches on fortressId, so removal of any other fortress is ignored.
    /// </summary>
    void OnFortressRemoved(AllianceFortressData obj)
    {
        if(allianceFrotressData.fortressId == obj.fortressId)
        {
            //close this UI
            OnCloseHandler();
        }
    }

    void OnFortressUpdated(AllianceFortressData obj)
    {
        if (allianceFrotressData.fortressId == obj.fortressId)
        {
            _uiDirty = true;
        }
    }

    /// <summary>
    /// Rebuilds the shown march list on every march change. Only a march currently in that list
    /// forces a container reload.
    /// </summary>
    void OnMarchDataUpdated(long marchID)
    {
        List<long> marchIDs = GetMarchSlotNeedShow();
        if (marchIDs.Contains(marchID))
        {
            _forceUpdateMarchSlot = true;
            _uiDirty = true;
        }
    }

    /// <summary>
    /// For another alliance it always returns the demolish tip. Otherwise the fortress State picks
    /// the key: for example, "broken" gives the repair tip, and an unlisted state looks up an empty
    /// key.
    /// </summary>
    string GetHintByState(string sts)
    {
        string result = string.Empty;
        string hintKey = string.Empty;
        if (allianceFrotressData.allianceId != PlayerData.inst.allianceId)
        {
            result = ScriptLocalization.Get("alliance_fort_troop_demolish_tip", true);
            return result;
        }
        switch (allianceFrotressData.State)
        {
            case "building":
            case "repairing":
                hintKey = "alliance_fort_troop_construction_speed_tip";
                break;
            case "unDefend":
                hintKey = "alliance_fort_troop_garrison_tip";
                break;
            case "defending":
                hintKey = "alliance_fort_troop_hospital_tip";
                break;
            case "unComplete":
            case "broken":
                hintKey = "alliance_fort_troop_repair_tip";
                break;
            case "demolishing":
                hintKey = "alliance_fort_troop_recapture_tip";
                break;
            default:
                hintKey = string.Empty;
                break;
        }

        result = ScriptLocalization.Get(hintKey, true);
        return result;
    }

    /// <summary>
    /// While the alliance is in a current war, an extra confirmation comes before the demolish
    /// flow.
    /// </summary>
    public void OnDemolishBtnClicked()
    {
        if(AllianceWarPayload.Instance.IsAllianceCurrentJoined())
        { 
            string title = ScriptLocalization.Get("alliance_buildings_confirm_placement_button", true);
            string description = ScriptLocalization.Get("alliance_war_demolish_confirm_description", true);
            string okFunc = ScriptLocalization.Get("id_uppercase_confirm", true);
            string cancelFunc = ScriptLocalization.Get("id_uppercase_cancel", true);

            UIManager.inst.ShowConfirmationBox(title,
                description,
                okFunc,
                cancelFunc,
                ChooseConfirmationBox.ButtonState.DoubleButton, confirmCallback: delegate
                {
                    Demolish();
                });
        }
        else
        {
            Demolish();
        }
    }

    void Demolish()
    {
        AllianceBuildingStaticInfo info = ConfigManager.inst.DB_AllianceBuildings.Get(allianceFrotressData.ConfigId);
        if (info == null)
            return;
        string nameBuildingTower = ScriptLocalization.Get(info.BuildName, true);
        string description = string.Format(ScriptLocalization.Get("alliance_tower_confirm_demolish_description", true), nameBuildingTower);

        // While super defend time remains, the first slot march that is a super-defend march and
        // has a record supplies the owner name for the warning. If none is found, the name stays
        // empty.
        if(SuperDefendPayload.Instance.LeftTime > 0)
        {
            List<long> slotData = AllianceBuildUtils.GetSlotData(allianceFrotressData);
            string ownerName = string.Empty;
            for (int i = 0; i < slotData.Count; ++i)
            {
                if(SuperDefendPayload.Instance.IsSuperDefendMarch(slotData[i]))
                {
                  var _marchData = DBManager.inst.DB_March.Get(slotData[i]);
                    if (_marchData != null)
                    {
                        ownerName = _marchData.ownerUserName;
                        break;
                    }
                }
            }

            
            Dictionary<string, string> para = new Dictionary<string, string>();
            para.Add("0", ownerName);
            para.Add("1", nameBuildingTower);
            description = ScriptLocalization.GetWithPara("march_mega_defense_demolish_warning_description", para, true);
            string title = ScriptLocalization.Get("alliance_buildings_confirm_placement_button", true);
            string okFunc = ScriptLocalization.Get("id_uppercase_confirm", true);
            string cancelFunc = ScriptLocalization.Get("id_uppercase_cancel", true);
            UIManager.inst.ShowConfirmationBox(title,
            description,
            okFunc,
            cancelFunc,
            ChooseConfirmationBox.ButtonState.DoubleButton, confirmCallback: delegate
            {
                ShowDemolishConfirm();
            });
        }
        else
        {
            ShowDemolishConfirm();
        }
    }

    void ShowDemolishConfirm()
    {
        AllianceBuildingStaticInfo info = ConfigManager.inst.DB_AllianceBuildings.Get(allianceFrotressData.ConfigId);
        if (info == null)
            return;
        // Type 0 uses the stronghold text as is. Other types format the localized building name
        // into the tower text.
        string levid = ScriptLocalization.Get((info.type == 0) ? "alliance_stronghold_confirm_demolish_description" : "alliance_tower_confirm_demolish_description", true);
        if (info.type != 0)
            levid = string.Format(levid, ScriptLocalization.Get(info.BuildName, true));

        string title = ScriptLocalization.Get("alliance_tower_confirm_demolish_title", true);
        MessageBoxWith2Buttons.Parameter param = new MessageBoxWith2Buttons.Parameter();
        param.title = title;
        param.content = levid;
        param.yes = ScriptLocalization.Get("id_uppercase_confirm", true);
        param.no = ScriptLocalization.Get("id_uppercase_cancel", true);
        // The demolish request is sent only when the yes button is pressed.
        param.yesCallback = ConfirmDemolish;
        param.style = MessageBoxWith2Buttons.Style.BlueRed;
        UIManager.inst.OpenPopup("MessageBoxWith2Buttons", param);
    }

    /// <summary>
    /// Sends the fortress location as k, x and y, then closes at once without waiting for a reply.
    /// </summary>
    void ConfirmDemolish()
    {
        Hashtable postData = new Hashtable();
        postData["k"] = allianceFrotressData.Location.K;
        postData["x"] = allianceFrotressData.Location.X;
        postData["y"] = allianceFrotressData.Location.Y;

        MessageHub.inst.GetPortByAction("Map:takeBackAllianceFortress").SendRequest(postData);
        OnCloseButtonPress();
    }
}
