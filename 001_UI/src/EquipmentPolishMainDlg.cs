/*
 * Runs the equipment polishing screen. It lists hero equipment that has a baptize config and is
 * enhanced to max, and shows the selected piece's refine properties against their limits. It also
 * lists the materials for the chosen polish mode and sends refine and reset actions. Selecting an
 * item rebuilds the property rows, and the mode handlers rebuild the material rows; both are
 * rebuilt again when a material changes in the item DB or the result popup closes. A polish click
 * snapshots current property values into _originalPropertyValues before the request, and the
 * delayed refine callback compares that snapshot with fresh values in a result popup.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Collections;
using DB;
using UI;

public class EquipmentPolishMainDlg : UI.Dialog
{
    #region EnumDefine

    /// <summary>
    /// Values are sent as the request's type field, and the same numbers 1 and 2 are the
    /// RefineTimes keys read in OnResetBtnClicked.
    /// </summary>
    public enum PolishType
    {
        Normal = 1,
        Advanced = 2
    }

	#endregion

	#region OpenParamter

	/// <summary>
	/// OnOpen casts any non-null open parameter to this type; inventoryItemData names the equipment
	/// to preselect and scroll to.
	/// </summary>
	public class OpenParamter : DialogParameter
	{
		public DB.InventoryItemData inventoryItemData;
	}

	#endregion

    #region UI-Control
    
	public UIGrid   _grid;
	public UIScrollView _scrollView;
    public UITexture _equipmentImage;
    public GameObject _equipmentTemplate;
    public UIGrid   _propertyGrid;
    public GameObject _propertyTemplate;
    public UILabel _equipmentLabel;
    public UILabel _adEquipmentTip;
    /// <summary>
    /// Only one of the two check box markers is active at a time: the mode handlers swap them, and
    /// both start hidden in OnOpen.
    /// </summary>
    public GameObject _normalCheckBox; 
    public GameObject _advCheckBox;
    public GameObject _itemTemplate;
    public UIGrid _itemGrid;

    public UIButton _resetButton;
    public UIButton _polishButton;
    /// <summary>
    /// Shown during the 1.5 second delay after a refine response and hidden when the result popup
    /// opens; Dispose and UpdateUI also hide it.
    /// </summary>
    public GameObject _lockObj;

    /// <summary>
    /// Instance of the loaded effect prefab, parented under the equipment image; SetVFX replaces it
    /// and DeleteVFX destroys it.
    /// </summary>
    private GameObject _polishVfx;

	#endregion

    #region Generator
    
	/// <summary>
	/// Each generator is created on first use and then reused; Clear empties its slots before new
	/// data is set.
	/// </summary>
	private TemplateAutoGenerator _equipmentGenerator;
    private TemplateAutoGenerator _propertyGenerator;
    private TemplateAutoGenerator _itemGenerator;
    
    #endregion

    #region Cache Data

	/// <summary>
	/// Eligible equipment sorted by Comparer; slot indexes in _equipmentGenerator follow this
	/// order.
	/// </summary>
	private List<EquipmentPolishRenderData> _equipmentDatas = new List<EquipmentPolishRenderData>();
    /// <summary>
    /// Cleared by RefreshProperties before ShowEquipmentProperties appends one row per property
    /// group.
    /// </summary>
    private List<EquipmentPolishPropertyRenderData> _equipmentPropertyDatas = new List<EquipmentPolishPropertyRenderData>();
    /// <summary>
    /// Material rows for the current polish mode: one in normal mode, two in advanced mode.
    /// </summary>
    private List<EquipmentPolishItemRenderData> _itemDatas = new List<EquipmentPolishItemRenderData>();

    #endregion

    #region Member Variable

	/// <summary>
	/// Render currently highlighted; most handlers do nothing while it is null, as when no
	/// equipment qualifies.
	/// </summary>
	private EquipmentPolishRender _currentSelected;

    private Dictionary<long, TemplateBaseUI> _equipmentRenders;
    private Dictionary<long, TemplateBaseUI> _itemRenders;

    /// <summary>
    /// Maps property ID to the value captured just before a polish request; it is the "before" side
    /// in the result popup and in the property rows.
    /// </summary>
    private Dictionary<long, float> _originalPropertyValues;
    /// <summary>
    /// Pending 1.5 second delay from the refine callback; Dispose stops it so the result popup
    /// cannot open after the dialog closes.
    /// </summary>
    private Coroutine _delayOpenCoroutine;

    private const string VFX_ADV_POLISH_PATH = "Prefab/VFX/fx_EquipmentPolish_yellow";
    private const string VFX_NORMAL_POLISH_PATH = "Prefab/VFX/fx_EquipmentPolish_purple";

	/// <summary>
	/// Current mode; it selects the effect colour, the materials listed and the type sent with the
	/// request.
	/// </summary>
	private PolishType _polishType;

    /// <summary>
    /// Set once a polish result has been shown; property rows built after that carry afterPolish
    /// true, so they can show the change against _originalPropertyValues.
    /// </summary>
    private bool _afterPolish;

    /// <summary>
    /// Item to preselect, taken from the open parameter; when it is null or not found, slot 0 after
    /// sorting is selected.
    /// </summary>
    DB.InventoryItemData _firstSelect;
    #endregion

    /// <summary>
    /// Order matters: handlers are added before data is built, and OnNormalCheckBoxClicked runs
    /// after UpdateUI because it needs the selection made in InitEquipments, whose first-selection
    /// path in OnEquipmentClicked does not set a mode.
    /// </summary>
    public override void OnOpen(UIControler.UIParameter orgParam = null)
    {
        base.OnOpen(orgParam);
        if (orgParam != null)
        {
            // A cast to OpenParamter, so passing any other DialogParameter type throws
            // InvalidCastException.
            _firstSelect = ((OpenParamter)orgParam).inventoryItemData;
        }
        NGUITools.SetActive(gameObject,true);

        _equipmentTemplate.SetActive(false);
        _propertyTemplate.SetActive(false);
        _itemTemplate.SetActive(false);

        _normalCheckBox.SetActive(false);
        _advCheckBox.SetActive(false);

        AddEventHandler();
        UpdateUI();
        OnNormalCheckBoxClicked();
        // Suppresses the collect-power animation while this dialog is open; OnClose clears the
        // flag again.
        RewardsCollectionAnimator.Instance.ForceHideCollectPower = true;
    }

    public override void OnClose(UIControler.UIParameter orgParam = null)
    {
        base.OnClose(orgParam);
        RemoveEventHandler();
        // Handlers are removed first, so no refine or item callback rebuilds rows while Dispose
        // clears them.
        Dispose();
        RewardsCollectionAnimator.Instance.ForceHideCollectPower = false;
    }

    #region Destory
    

    /// <summary>
    /// Clears all three generators and their click events, cancels a pending result popup and
    /// destroys the effect.
    /// </summary>
    private void Dispose()
    {
        NGUITools.SetActive(_lockObj, false);
        if (_equipmentGenerator != null)
        {
            _equipmentGenerator.Clear();
            _equipmentGenerator.RemoveEvent("EquipmentSelectEvent");
        }

        if (_propertyGenerator != null)
        {
            _propertyGenerator.Clear();
        }

        if (_itemGenerator != null)
        {
            _itemGenerator.Clear();
            _itemGenerator.RemoveEvent("GetMoreEvent");
        }

        if (_delayOpenCoroutine != null)
        {
            // Stopping it here means the unlock and result popup of a response that arrived just
            // before closing never run.
            Utils.StopCoroutine(_delayOpenCoroutine);
            _delayOpenCoroutine = null;
        }

        DeleteVFX();
    }
    #endregion

    #region EventHandler
    /// <summary>
    /// Listens for refine and reset responses and for item changes that affect material rows;
    /// RemoveEventHandler must undo each registration one for one.
    /// </summary>
    private void AddEventHandler()
    {
        MessageHub.inst.GetPortByAction("equipRefine:refine").AddEvent(OnEquipmentRefineCallback);
        MessageHub.inst.GetPortByAction("equipRefine:reset").AddEvent(OnEquipmentRefineResetCallback);
        DB.DBManager.inst.DB_Item.onDataChanged += OnItemDataChange;
    }

    private void RemoveEventHandler()
    {
        MessageHub.inst.GetPortByAction("equipRefine:refine").RemoveEvent(OnEquipmentRefineCallback);
        MessageHub.inst.GetPortByAction("equipRefine:reset").RemoveEvent(OnEquipmentRefineResetCallback);
        DB.DBManager.inst.DB_Item.onDataChanged -= OnItemDataChange;
    }


    /// <summary>
    /// A reset changes the item's refine levels, so the property rows and both buttons are rebuilt
    /// from the DB; the payload itself is not read.
    /// </summary>
    private void OnEquipmentRefineResetCallback(object obj)
    {
        if (null != _currentSelected)
        {
            RefreshProperties(_currentSelected);
        }
    }



    /// <summary>
    /// The payload is kept for the delayed step. The effect colour follows the mode at response
    /// time, and the lock object stays shown until the result popup opens.
    /// </summary>
    private void OnEquipmentRefineCallback(object obj)
    {
        Hashtable payload = obj as Hashtable;
        if (_polishType == PolishType.Normal)
        {
            SetVFX(VFX_NORMAL_POLISH_PATH);
        }
        else
        {
             SetVFX(VFX_ADV_POLISH_PATH);
        }
        NGUITools.SetActive(_lockObj, true);
        // Runs once after 1.5 seconds; the handle is stored so Dispose can cancel it.
        _delayOpenCoroutine = Utils.ExecuteInSecs(1.5f, () =>
        {
            _polishButton.isEnabled = true;         // 按钮状态
            _afterPolish = true;                    // 抛光后
            DelayOpenConfirmPopup(payload);
            NGUITools.SetActive(_lockObj, false);
        });
    }

    /// <summary>
    /// Builds one result row per property of the selected item and opens the confirm popup; nothing
    /// opens if the selection or payload is null, for example when the response is not a Hashtable.
    /// </summary>
    private void DelayOpenConfirmPopup(Hashtable payload)
    {
        if (null != _currentSelected && null != payload)
        {
            long power = 0;                             // 当前战力
            List<int> levelChangeList = new List<int>();// 等级变化List
            if (payload.ContainsKey("power"))
            {
                // power stays 0 when the key is absent.
                power = Utils.TryParseLong(payload, "power", 0);
            }

            if (payload.ContainsKey("change") && payload["change"] != null)
            {
                // Entries are paired with properties by index below; an entry that fails to parse
                // becomes 0, so [2, "x", -1] gives [2, 0, -1].
                ArrayList changes = payload["change"] as ArrayList;
                for (int i = 0; i < changes.Count; i++)
                {
                    int levelChange = 0;
                    int.TryParse(changes[i].ToString(), out levelChange);
                    levelChangeList.Add(levelChange);
                }
            }

            // These read the DB state 1.5 seconds after the response, while
            // _originalPropertyValues holds the values captured at the polish click.
            Dictionary<long, float> curPropertyValue = GetCurrentProperty(_currentSelected);            // 获取当前属性值
            Dictionary<long, float> propertyLimitDict = GetProprotyLimit(_currentSelected);             // 获取属性上限值
            Dictionary<long, int> propertyLevelDict = GetProprotyLevel(_currentSelected);               // 获取属性等级
            List<PolishResultProgressRenderData> propertyDatas = new List<PolishResultProgressRenderData>();            //  属性数据List
            List<long> propertyIDList = GetPropertys(_currentSelected);                                 // 获取当前强化装备所包含属性IDList
            for (int i = 0; i < propertyIDList.Count; i++)
            {
                PolishResultProgressRenderData data = new PolishResultProgressRenderData();
                // A value missing from any lookup leaves that field of the row at its default.
                if (_originalPropertyValues.ContainsKey(propertyIDList[i]))
                {
                    data.originalValue = _originalPropertyValues[propertyIDList[i]];           // 属性原始值
                }

                if (curPropertyValue.ContainsKey(propertyIDList[i]))
                {
                    data.currentValue = curPropertyValue[propertyIDList[i]];                   // 属性当前值
                }

                if (propertyLimitDict.ContainsKey(propertyIDList[i]))
                {
                    data.valueLimit = propertyLimitDict[propertyIDList[i]];                   // 属性当前极限值
                }

                if ( propertyLevelDict.ContainsKey(propertyIDList[i]))
                {
                    data.currentLevel = propertyLevelDict[propertyIDList[i]];                // 属性当前等级
                }

                PropertyDefinition propertyInfo = ConfigManager.inst.DB_Properties[propertyIDList[i]];
                if (null != propertyInfo)
                {
                    data.propertyInfo = propertyInfo;       // 属性描述信息
                }
                // Level changes are applied only when the server sent exactly one per property;
                // with 3 properties and 2 changes, every changeLevel keeps its default.
                if (levelChangeList.Count == propertyIDList.Count)
                {
                    data.changeLevel = levelChangeList[i];       // 属性等级变化值
                }

                data.benefitID = propertyIDList[i];               // 属性ID

                propertyDatas.Add(data);
            }

            EquipmentPolishComfirmPopup.Parameter pamaram = new EquipmentPolishComfirmPopup.Parameter();
            pamaram.equipmentID = _currentSelected.RenderData.equipmentInfo.equipmentID;
            pamaram.power = power;
            pamaram.polishType = _polishType;
            pamaram.propertyDatas = propertyDatas;
            pamaram.closeHandler = OnPolishPopupClosed;
            // closeHandler lets the dialog rebuild its rows and materials once the player
            // dismisses the result.
            UIManager.inst.OpenPopup("EquipmentPolish/EquipmentPolishComfirmPopup",pamaram);
        }
    }

    /// <summary>
    /// Clears the shared switch flag, rebuilds the properties, then re-runs the current mode
    /// handler so owned material counts reflect what the polish consumed.
    /// </summary>
    private void OnPolishPopupClosed()
    {
        if (null != _currentSelected)
        {
            EquipmentPolishManager.Instance.SwithEquipment = false;
            RefreshProperties(_currentSelected);
        }

        if (_polishType == PolishType.Normal)
        {
            OnNormalCheckBoxClicked();  
        }
        else
        {
            OnAdvCheckBoxClicked();
        }
    }

    /// <summary>
    /// Rebuilds the property rows from scratch; ShowEquipmentProperties only appends, so both the
    /// generator and the data list are cleared first to keep rows from piling up.
    /// </summary>
    private void RefreshProperties(EquipmentPolishRender currentSelected)
    {
        if (_propertyGenerator != null)
        {
            _propertyGenerator.Clear();
        }

        _equipmentPropertyDatas.Clear();
        ShowEquipmentProperties(currentSelected);
        RefreshResetButton();
        RefreshPolishButton();
    }
    #endregion

    #region UI
    
	/// <summary>
	/// Builds the list and selects an entry before refreshing the buttons, because both button
	/// checks read _currentSelected.
	/// </summary>
	private void UpdateUI()
	{
        NGUITools.SetActive(_lockObj, false);
		InitEquipments();
        RefreshResetButton();
        RefreshPolishButton();
        _adEquipmentTip.text = Utils.XLAT("enchantment_basic_description");
	}

    #region 装备属性页面
    /// <summary>
    /// Keeps only hero-bag items that have a baptize config and are enhanced to max, sorts them,
    /// and selects either the item passed at open or slot 0.
    /// </summary>
    private void InitEquipments()
    {
        List<DB.InventoryItemData> datas = DBManager.inst.GetInventory(BagType.Hero).GetMyItemList();
        for (int i = 0; i < datas.Count; i++)
		{
            EquipmentPolishRenderData data = new EquipmentPolishRenderData();
			EquipmentBaptizeInfo equipmentInfo = ConfigManager.inst.DB_EquipmentBaptize.GetDataByEquipmentID(datas[i].equipment.internalId);
            if (null != equipmentInfo && EquipmentManager.Instance.IsEnhancedToMax(BagType.Hero, datas[i].itemId))
			{
                data.isEquiped = datas[i].isEquipped;
				data.equipmentInfo = equipmentInfo;
                data.itemID = datas[i].itemId;
				_equipmentDatas.Add(data);
			}
        }

        _equipmentDatas.Sort(Comparer);

        if (_equipmentGenerator == null)
        {
            _equipmentGenerator = new TemplateAutoGenerator(_scrollView, _grid, _equipmentTemplate);
        }
        _equipmentGenerator.Set(_equipmentDatas);
        // Slot clicks are routed to OnEquipmentClicked with the slot index.
        _equipmentGenerator.AddEvent("EquipmentSelectEvent", OnEquipmentClicked);
        int showIndex = 0;
        if (_firstSelect != null)
        {
            int count = _equipmentDatas.Count;
            // Linear search for the preselected item; if the filter removed it, showIndex stays 0.
            for (int i = 0; i < count; i++)
            {
                EquipmentPolishRender r = _equipmentGenerator.GetSlotByIndex(i) as EquipmentPolishRender;
                if (r.RenderData.itemID == _firstSelect.itemId)
                {
                    showIndex = i;
                    break;
                }
            }
        }
        EquipmentPolishRender selected = _equipmentGenerator.GetSlotByIndex(showIndex) as EquipmentPolishRender;
        OnEquipmentClicked(showIndex, selected);

        if (_firstSelect != null && _equipmentDatas.Count > 5)
        {
            Utils.FocusOnChild(_scrollView, _equipmentGenerator.GetSlotByIndex(showIndex).transform);
        }
    }

    /// <summary>
    /// Ascending by EquipmentPriority, ties broken by ascending internalId: priorities 2 and 1 put
    /// the 1 first, and two entries of priority 1 with ids 30 and 12 put 12 first.
    /// </summary>
    private int Comparer(EquipmentPolishRenderData a, EquipmentPolishRenderData b)
    {
        if (a.EquipmentPriority == b.EquipmentPriority)
        {
            return a.equipmentInfo.internalId.CompareTo(b.equipmentInfo.internalId);
        }
        else
        {
            return a.EquipmentPriority.CompareTo(b.EquipmentPriority);
        }
    }

    /// <summary>
    /// 展示单个装备页面
    /// </summary>
	private void ShowEquipmentDetails(EquipmentPolishRender currentRender)
	{
        // Name and big image come from the main equipment config; if that entry is missing, the
        // label, image and property rows are all left unchanged.
        long equipmentID = currentRender.RenderData.equipmentInfo.equipmentID;
        ConfigEquipmentMainInfo equipmentInfo = ConfigManager.inst.GetEquipmentMain(BagType.Hero).GetData(equipmentID);
        if (equipmentInfo != null)
		{
			_equipmentLabel.text = equipmentInfo.LocName;
            BuilderFactory.Instance.HandyBuild(_equipmentImage, equipmentInfo.BigImagePath, null);
            ShowEquipmentProperties(currentRender);
        }
	}

    /// <summary>
    /// 显示装备属性界面
    /// </summary>
    private void ShowEquipmentProperties(EquipmentPolishRender currentRender)
    {
        // For each property group the limit is the first benefit value at the group's levelLimit,
        // and the current level is taken from the item's refine list by position; a group with no
        // config gets no row.
        if (null != currentRender)
        {
            List<long> EquipmentGroupList = currentRender.RenderData.equipmentInfo.EquipmentGroupList;      // 装备属性群ID
            for (int i = 0; i < EquipmentGroupList.Count; i++)
            {
                int curLevel = 0;               // 当前属性等级
                float propertyLimit = 0;        // 属性上线
                EquipmentBaptizeGroupInfo equipmentBaptizeGroup = ConfigManager.inst.DB_EquipmentBaptizeGroup.GetData(EquipmentGroupList[i]);
                if (null != equipmentBaptizeGroup)
                {
                    curLevel = equipmentBaptizeGroup.levelLimit;
                    EquipmentBaptizeLevelInfo equipmentLevelInfo = ConfigManager.inst.DB_EquipmentBaptizeLevel.GetData(equipmentBaptizeGroup.internalId, curLevel);
                    if (null != equipmentLevelInfo)
                    {
                        List<Benefits.BenefitValuePair> benefits = equipmentLevelInfo.benefits.GetBenefitsPairs();
                        // Only the first benefit pair of a level entry is used anywhere in this
                        // class.
                        propertyLimit = benefits[0].value;
                    }
                    long itemID = currentRender.RenderData.itemID;
                    InventoryItemData itemInfo = DBManager.inst.GetInventory(BagType.Hero).GetMyItemByItemID(itemID);      // Item信息
                    if (null == itemInfo)
                    {
                        AddPropertyData(equipmentBaptizeGroup.internalId, 0, propertyLimit);       // 物品信息为空，说明未进行炼制，强化装备下标等级为0
                        continue;
                    }
                    List<int> refineLevelList = itemInfo.CurrentRefineLevelList;                                 // 炼制等级列表
                    if (refineLevelList.Count == 0)
                    {
                        AddPropertyData(equipmentBaptizeGroup.internalId, 0, propertyLimit);       // 炼制等级为0
                    }
                    else if (refineLevelList.Count == EquipmentGroupList.Count)
                    {
                        // Levels match groups by position, and a non-empty refine list whose
                        // length differs from the group count gives that group no row: groups [A,
                        // B] with levels [3, 7] give rows at levels 3 and 7, while levels [3] give
                        // none.
                        int level = refineLevelList[i];
                        AddPropertyData(equipmentBaptizeGroup.internalId, level, propertyLimit);
                    }
                }
            }

            if (_propertyGenerator == null)
            {
                _propertyGenerator = new TemplateAutoGenerator(null, _propertyGrid, _propertyTemplate);
            }

            _propertyGenerator.Set(_equipmentPropertyDatas);
        }   
    }

    /// <summary>
    /// Looks up the level entry for this group and level; if none exists the row is skipped, so a
    /// level missing from config drops that property from the view.
    /// </summary>
    private void AddPropertyData(long groupId, int level,float benefitLimit)
    {
        EquipmentBaptizeLevelInfo equipmentLevelInfo = ConfigManager.inst.DB_EquipmentBaptizeLevel.GetData(groupId, level);
        if (equipmentLevelInfo != null)
        {
            PropertyDefinition property = equipmentLevelInfo.benefits.GetBenefitsPairs()[0].propertyDefinition;
            float benefitValue = equipmentLevelInfo.benefits.GetBenefitsPairs()[0].value;

            EquipmentPolishPropertyRenderData data = new EquipmentPolishPropertyRenderData();

            data.benefitInfo = property;
            data.benefitValue = benefitValue;
            data.benefitLimit = benefitLimit;
            data.afterPolish = _afterPolish;
            // Filled only after a polish click has captured a snapshot; before that the field
            // keeps its default.
            if (null != _originalPropertyValues && _originalPropertyValues.ContainsKey(property.InternalID))
            {
                data.origBenefitValue = _originalPropertyValues[property.InternalID];
            }
            _equipmentPropertyDatas.Add(data);
        }
    }
    
    /// <summary>
    /// 装备点击回调
    /// </summary>
	private void OnEquipmentClicked(int index, object data)
	{
        // The render is fetched by slot index, not taken from data. Clicking the item already
        // selected skips the detail reload but still rebuilds the property rows.
        EquipmentPolishRender currentRender = _equipmentGenerator.GetSlotByIndex(index) as EquipmentPolishRender;
        if (null != currentRender)
        {
            if (null == _currentSelected)
            {
                _currentSelected = currentRender;
                _currentSelected.Select = true;
                ShowEquipmentDetails(_currentSelected);
            }
            else if (_currentSelected != currentRender)
            {
                _currentSelected.Select = false;
                _currentSelected = currentRender;
                _currentSelected.Select = true;

                ShowEquipmentDetails(_currentSelected);
                // Switching items re-runs the current mode so the material rows show the new
                // equipment's costs.
                if (_polishType == PolishType.Advanced)
                {
                    OnAdvCheckBoxClicked();
                }
                else
                {
                    OnNormalCheckBoxClicked();
                }
            }
            // Marks the selection change on the shared manager; OnPolishPopupClosed sets it back
            // to false.
            EquipmentPolishManager.Instance.SwithEquipment = true;
            RefreshProperties(_currentSelected);
        }
    }

    /// <summary>
    /// 获取当前选中装备属性的值
    /// </summary>
    private Dictionary<long, float> GetCurrentProperty(EquipmentPolishRender currentSelected)
    {
        // Maps property ID to the benefit value at the item's current level for each group. Groups
        // are skipped when the item is missing or the refine list length differs from the group
        // count, so the result can be empty, as before any refine. Each group must give a distinct
        // property ID, because Dictionary.Add throws on a repeated key.
        Dictionary<long, float> propertyValueList = new Dictionary<long, float>();
        if (null != currentSelected)
        {
            List<long> EquipmentGroupList = currentSelected.RenderData.equipmentInfo.EquipmentGroupList;      // 装备属性群ID
            for (int i = 0; i < EquipmentGroupList.Count; i++)
            {
                EquipmentBaptizeGroupInfo equipmentBaptizeGroup = ConfigManager.inst.DB_EquipmentBaptizeGroup.GetData(EquipmentGroupList[i]);
                if (null != equipmentBaptizeGroup)
                {
                    long itemID = currentSelected.RenderData.itemID;
                    InventoryItemData itemInfo = DBManager.inst.GetInventory(BagType.Hero).GetMyItemByItemID(itemID);      // Item信息
                    if (null != itemInfo)
                    {
                        List<int> refineLevelList = itemInfo.CurrentRefineLevelList;                                 // 炼制等级列表
                        if (refineLevelList.Count == EquipmentGroupList.Count)
                        {
                            int level = refineLevelList[i];
                            EquipmentBaptizeLevelInfo equipmentLevelInfo = ConfigManager.inst.DB_EquipmentBaptizeLevel.GetData(equipmentBaptizeGroup.internalId, level);
                            if (null != equipmentLevelInfo)
                            {
                                PropertyDefinition property = equipmentLevelInfo.benefits.GetBenefitsPairs()[0].propertyDefinition;
                                float benefitValue = equipmentLevelInfo.benefits.GetBenefitsPairs()[0].value;
                                propertyValueList.Add(property.InternalID, benefitValue);
                            }
                        }
                    }
                }
            }
        }
        return propertyValueList;
    }

    /// <summary>
    /// 获取当前强化装备群的群属性
    /// </summary>
    private List<long> GetPropertys(EquipmentPolishRender currentSelected)
    {
        // Uses the same filters as GetCurrentProperty, so it returns exactly that dictionary's
        // keys in group order; DelayOpenConfirmPopup relies on this order to pair IDs with the
        // server's level changes.
        List<long> propertyList = new List<long>();
        if (null != currentSelected )
        {
            List<long> EquipmentGroupList = currentSelected.RenderData.equipmentInfo.EquipmentGroupList;      // 装备属性群ID
            for (int i = 0; i < EquipmentGroupList.Count; i++)
            {
                EquipmentBaptizeGroupInfo equipmentBaptizeGroup = ConfigManager.inst.DB_EquipmentBaptizeGroup.GetData(EquipmentGroupList[i]);
                if (null != equipmentBaptizeGroup)
                {
                    long itemID = currentSelected.RenderData.itemID;
                    InventoryItemData itemInfo = DBManager.inst.GetInventory(BagType.Hero).GetMyItemByItemID(itemID);      // Item信息
                    if (null!= itemInfo)
                    {
                        List<int> refineLevelList = itemInfo.CurrentRefineLevelList;                                 // 炼制等级列表
                        if (refineLevelList.Count == EquipmentGroupList.Count)
                        {
                            int level = refineLevelList[i];
                            EquipmentBaptizeLevelInfo equipmentLevelInfo = ConfigManager.inst.DB_EquipmentBaptizeLevel.GetData(equipmentBaptizeGroup.internalId, level);
                            if (null != equipmentLevelInfo)
                            {
                                PropertyDefinition property = equipmentLevelInfo.benefits.GetBenefitsPairs()[0].propertyDefinition;
                                propertyList.Add(property.InternalID);
                            }
                        }
                    }
                }
            }
        }
        return propertyList;
    }

    /// <summary>
    /// 获取当前属性值上限
    /// </summary>
    private Dictionary<long, float> GetProprotyLimit(EquipmentPolishRender currentSelected)
    {
        // Unlike the other lookups it never reads the item, so limits exist even for unrefined
        // equipment; it is keyed by the benefit pair's internalID.
        Dictionary<long, float> proprotyLimit = new Dictionary<long, float>();
        if ( null != currentSelected)
        {
            List<long> EquipmentGroupList = currentSelected.RenderData.equipmentInfo.EquipmentGroupList;
            for (int i = 0; i < EquipmentGroupList.Count; i++)
            {
                int curLevel = 0;               // 当前属性等级
                float propertyLimit = 0;        // 属性上线
                EquipmentBaptizeGroupInfo equipmentBaptizeGroup = ConfigManager.inst.DB_EquipmentBaptizeGroup.GetData(EquipmentGroupList[i]);
                if (null != equipmentBaptizeGroup)
                {
                    curLevel = equipmentBaptizeGroup.levelLimit;
                    EquipmentBaptizeLevelInfo equipmentLevelInfo = ConfigManager.inst.DB_EquipmentBaptizeLevel.GetData(equipmentBaptizeGroup.internalId, curLevel);
                    if (null != equipmentLevelInfo)
                    {
                        List<Benefits.BenefitValuePair> benefits = equipmentLevelInfo.benefits.GetBenefitsPairs();
                        propertyLimit = benefits[0].value;
                        proprotyLimit.Add(benefits[0].internalID, propertyLimit);
                    }
                }
            }
        }
        return proprotyLimit;
    }

    /// <summary>
    /// 获取属性等级
    /// </summary>
    private Dictionary<long,int> GetProprotyLevel(EquipmentPolishRender currentSelected)
    {
        // Same filters as GetCurrentProperty, but each property ID maps to the refine level rather
        // than the benefit value.
        Dictionary<long, int> proprotyLevel = new Dictionary<long, int>();
        if (null != currentSelected)
        {
            List<long> EquipmentGroupList = currentSelected.RenderData.equipmentInfo.EquipmentGroupList;      // 装备属性群ID
            for (int i = 0; i < EquipmentGroupList.Count; i++)
            {
                EquipmentBaptizeGroupInfo equipmentBaptizeGroup = ConfigManager.inst.DB_EquipmentBaptizeGroup.GetData(EquipmentGroupList[i]);
                if (null != equipmentBaptizeGroup)
                {
                    long itemID = currentSelected.RenderData.itemID;
                    InventoryItemData itemInfo = DBManager.inst.GetInventory(BagType.Hero).GetMyItemByItemID(itemID);      // Item信息
                    if (null != itemInfo)
                    {
                        List<int> refineLevelList = itemInfo.CurrentRefineLevelList;                                 // 炼制等级列表
                        if (refineLevelList.Count == EquipmentGroupList.Count)
                        {
                            int level = refineLevelList[i];
                            EquipmentBaptizeLevelInfo equipmentLevelInfo = ConfigManager.inst.DB_EquipmentBaptizeLevel.GetData(equipmentBaptizeGroup.internalId, level);
                            if (null != equipmentLevelInfo)
                            {
                                PropertyDefinition property = equipmentLevelInfo.benefits.GetBenefitsPairs()[0].propertyDefinition;
                                proprotyLevel.Add(property.InternalID, level);
                            }
                        }
                    }
                }
            }
        }
        return proprotyLevel;
    }
    #endregion

    /// <summary>
    /// Reset becomes available as soon as any refine level is above 0.
    /// </summary>
    private void RefreshResetButton()
    {
        if (AreAllPropertyiesAtLowestLevel())
        {
            _resetButton.isEnabled = false;
        }
        else
        {
            _resetButton.isEnabled = true; 
        }

    }

    /// <summary>
    /// Returns true with nothing selected, with no item in the bag or with an empty level list;
    /// levels [0, 0, 2] return false at the third entry.
    /// </summary>
    private bool AreAllPropertyiesAtLowestLevel()
    {
        bool atLowestLevel = true;
        if (null != _currentSelected)
        {
            long itemID = _currentSelected.RenderData.itemID;
            InventoryItemData itemInfo = DBManager.inst.GetInventory(BagType.Hero).GetMyItemByItemID(itemID);      // Item信息
            if (null != itemInfo)
            {
                List<int> refineLevelList = itemInfo.CurrentRefineLevelList;                                 // 炼制等级列表
                for (int i = 0; i < refineLevelList.Count; i++)
                {
                    int level = refineLevelList[i];
                    if (level != 0)
                    {
                        atLowestLevel = false;
                        break;
                    }
                }
            }
        }
        return atLowestLevel;
    }

    /// <summary>
    /// Returns true with nothing selected. A missing group config, a missing item or an empty level
    /// list makes it false, while a length mismatch skips the check for that group. Levels [5, 3]
    /// with limits 5 and 5 stop at index 1 and return false.
    /// </summary>
    private bool AreAllPropertyiesAtHightestLevel()
    {
        bool atHightestLevel = true;
        if (null != _currentSelected)
        {
            List<long> EquipmentGroupList = _currentSelected.RenderData.equipmentInfo.EquipmentGroupList;      // 装备属性群ID
            long itemID = _currentSelected.RenderData.itemID;
            InventoryItemData itemInfo = DBManager.inst.GetInventory(BagType.Hero).GetMyItemByItemID(itemID);      // Item信息
            for (int i = 0; i < EquipmentGroupList.Count; i++)
            {
                EquipmentBaptizeGroupInfo equipmentBaptizeGroup = ConfigManager.inst.DB_EquipmentBaptizeGroup.GetData(EquipmentGroupList[i]);
                if (null != equipmentBaptizeGroup && null != itemInfo)
                {
                    List<int> refineLevelList = itemInfo.CurrentRefineLevelList;                                 // 炼制等级列表
                    if (refineLevelList.Count == 0)
                    {
                        atHightestLevel = false;
                        break;
                    }

                    if (refineLevelList.Count == EquipmentGroupList.Count)
                    {
                        int currentLevel = refineLevelList[i];
                        if (currentLevel < equipmentBaptizeGroup.levelLimit)
                        {
                            atHightestLevel = false;
                            break;
                        }
                    }
                }
                else
                {
                    atHightestLevel = false;
                    break;
                }
            }
        }
        return atHightestLevel;
    }

    private void RefreshPolishButton()
    {
        if (_equipmentDatas.Count == 0 || AreAllPropertyiesAtHightestLevel())
        {
            _polishButton.isEnabled = false;
        }
        else
        {
            _polishButton.isEnabled = true;
        }

        // With nothing selected the max check returns true, so in that case the button also shows
        // the maxed text.
        if (AreAllPropertyiesAtHightestLevel())
        {
            _polishButton.GetComponentInChildren<UILabel>().text = Utils.XLAT("id_uppercase_maxed");
        }
        else
        {
            _polishButton.GetComponentInChildren<UILabel>().text = Utils.XLAT("enchantment_button");
        }
    }

    #region 调制Button
    /// <summary>
    /// Checks materials, captures the pre-polish snapshot, then sends the request; the button stays
    /// disabled until the delayed step in OnEquipmentRefineCallback enables it again.
    /// </summary>
    public void OnPolishBtnClicked()
    {
        if (null != _currentSelected)
        {
            if (!IsPolishItemEnough())
            {
                UIManager.inst.toast.Show(Utils.XLAT("enchantment_not_enough_material"),null,3,false);
                return;
            }
         
            // Must run before the request so the snapshot holds the levels as they were before
            // this polish.
            _originalPropertyValues = GetCurrentProperty(_currentSelected);
            long itemID = _currentSelected.RenderData.itemID;
          
            Hashtable postData = new Hashtable();
            postData.Add("item_id", itemID);
            // The enum value is sent as-is: 1 for normal, 2 for advanced.
            postData.Add("type", (int)_polishType);
            MessageHub.inst.GetPortByAction("equipRefine:refine").SendRequest(postData, null, true);
            _polishButton.isEnabled = false;
        }
    }
    #endregion

    #region 重置Button
    /// <summary>
    /// 重置按钮回调
    /// </summary>
    public void OnResetBtnClicked()
    {
        // Estimates the refund shown in the reset popup from how many normal and advanced polishes
        // the item has had; items missing from the bag count as zero polishes.
        if (_currentSelected != null)
        {

            float returnMagnification = _currentSelected.RenderData.equipmentInfo.reset_return_magnification_1;            // 返还倍率
            float normalValue = _currentSelected.RenderData.equipmentInfo.normalScore;                                      // 普通调制数值
            float advValue = _currentSelected.RenderData.equipmentInfo.specialScore;                                        // 高级调制数值
            int normalCount = 0;                                                                                            // 普通调制次数
            int advCount = 0;                                                                                               // 高级调制次数
            long itemID = _currentSelected.RenderData.itemID;                                                               // 物品ID
            InventoryItemData itemInfo = DBManager.inst.GetInventory(BagType.Hero).GetMyItemByItemID(itemID);               // 物品信息
            if (null != itemInfo)
            {
                normalCount = itemInfo.RefineTimes.ContainsKey(1)? itemInfo.RefineTimes[1] : 0;                              // 普通调制次数
                advCount = itemInfo.RefineTimes.ContainsKey(2)? itemInfo.RefineTimes[2] : 0;                                 // 特殊调制次数
            }

            // Example: magnification 0.5, normal score 10, special score 25, and 3 normal plus 1
            // advanced polish give floor(0.5 * (30 + 25)) = 27.
            int mainItemCount = Mathf.FloorToInt(returnMagnification * (normalValue * normalCount + advValue * advCount));           // 主返还物品数量

            EquipmentResetPopup.Parameter pamaram = new EquipmentResetPopup.Parameter();
            pamaram.equipmentID = _currentSelected.RenderData.equipmentInfo.equipmentID;
            pamaram.equipmentItemID = _currentSelected.RenderData.itemID;
            pamaram.gold = _currentSelected.RenderData.equipmentInfo.reset_gold_consume;
            pamaram.itemID = _currentSelected.RenderData.equipmentInfo.reset_return_id_1;
            pamaram.itemCount = mainItemCount;
            UIManager.inst.OpenPopup("EquipmentPolish/EquipmentResetPopup", pamaram);
        }
    }

    #endregion

    #region 获得更多
    /// <summary>
    /// Lists every configured source for the clicked material and passes its required and owned
    /// counts to the get-more popup.
    /// </summary>
    private void OnGetMoreBtnClickedHandler(int index, object data)
	{
        EquipmentPolishItemRender renderItem = _itemGenerator.GetSlotByIndex(index) as EquipmentPolishItemRender;
        if (null != renderItem)
        {
            List<EquipmentSourceItemRenderData> renderDatas = new List<EquipmentSourceItemRenderData>();
            List<EquipmentBaptizeSourceInfo> sources = ConfigManager.inst.DB_EquipmentBaptizeSource.GetDatas(renderItem.RenderData.itemID);
            for (int j = 0; j < sources.Count; j++)
            {
                EquipmentSourceItemRenderData renderSource = new EquipmentSourceItemRenderData();
                renderSource.SourceInfo = sources[j];
                renderDatas.Add(renderSource);
            }

            EquipmentPolishGetMorePopup.Parameter pamaram = new EquipmentPolishGetMorePopup.Parameter();
            pamaram.datas = renderDatas;
            pamaram.itemID = renderItem.RenderData.itemID;
            pamaram.consumeCount = renderItem.RenderData.consumeCount;
            pamaram.ownedCount = renderItem.RenderData.ownedCount;
            pamaram.polishType = _polishType;
            UIManager.inst.OpenPopup("EquipmentPolish/EquipmentPolishGetMorePopup", pamaram);
        }
    }

    #endregion

    #region 普通调制

    /// <summary>
    /// Switches to normal mode and rebuilds the material list with the single normal material; with
    /// nothing selected it does nothing, leaving the mode and markers unchanged.
    /// </summary>
    public void OnNormalCheckBoxClicked()
    {
        if (null != _currentSelected)
        {
            _normalCheckBox.SetActive(true);
            _advCheckBox.SetActive(false);

            _polishType = PolishType.Normal;

            /// Init GetMore TemplateGenerator
            if (_itemGenerator == null)
            {
                _itemGenerator = new TemplateAutoGenerator(null, _itemGrid, _itemTemplate);
            }
            else
            {
                // Clearing the slots and the event here lets Set and AddEvent below run afresh on
                // every rebuild.
                _itemGenerator.Clear();
                _itemGenerator.RemoveEvent("GetMoreEvent");
            }
            _itemDatas.Clear();
            EquipmentBaptizeInfo equipment = _currentSelected.RenderData.equipmentInfo;
            if (null != equipment)
            {
                AddItemData(equipment.normal_item_id_1, equipment.normal_item_value_1);
                _itemGenerator.Set(_itemDatas);
                _itemGenerator.AddEvent("GetMoreEvent", OnGetMoreBtnClickedHandler);
            }
            
        }
    }

    /// <summary>
    /// Compares counts captured when the rows were built, and an empty list counts as enough;
    /// owning 4 of a material that costs 5 returns false.
    /// </summary>
    private bool IsPolishItemEnough()
    {
        bool isEnough = true;
        for (int i = 0; i < _itemDatas.Count; i++)
        {
            if (_itemDatas[i].ownedCount < _itemDatas[i].consumeCount)
            {
                isEnough = false;
                break;
            }
        }
        return isEnough;
    }

    #endregion

    #region 高级调制

    /// <summary>
    /// Same steps as the normal handler, but with the two special materials, and both must be
    /// sufficient before a polish is sent.
    /// </summary>
    public void OnAdvCheckBoxClicked()
    {
        if (_currentSelected != null)
        {
            _normalCheckBox.SetActive(false);
            _advCheckBox.SetActive(true);

            _polishType = PolishType.Advanced;

            /// Init GetMore TemplateGenerator
            if (_itemGenerator == null)
            {
                _itemGenerator = new TemplateAutoGenerator(null, _itemGrid, _itemTemplate);
            }
            else
            {
                _itemGenerator.Clear();
                _itemGenerator.RemoveEvent("GetMoreEvent");
            }

            _itemDatas.Clear();
            EquipmentBaptizeInfo equipment = _currentSelected.RenderData.equipmentInfo;
            if (null != equipment)
            {
                AddItemData(equipment.special_item_id_1, equipment.special_item_value_1);
                AddItemData(equipment.special_item_id_2, equipment.special_item_value_2);
              
                _itemGenerator.Set(_itemDatas);
                _itemGenerator.AddEvent("GetMoreEvent", OnGetMoreBtnClickedHandler);
            }
        }
    }
   
	/// <summary>
	/// Owned count is read from ItemBag when the row is built, so rows go stale until a rebuild,
	/// which OnItemDataChange triggers for relevant items.
	/// </summary>
	private void AddItemData(long itemID,long itemCount)
	{
		EquipmentPolishItemRenderData data = new EquipmentPolishItemRenderData();
        data.itemID = itemID;
        data.consumeCount = itemCount;
        data.ownedCount = ItemBag.Instance.GetItemCount(itemID);
        _itemDatas.Add(data);
    }

    #endregion

    #region VFX
    /// <summary>
    /// DeleteVFX runs first, so the null check always passes and any previous effect is replaced.
    /// The loaded prefab reference is overwritten with its instance; if loading fails, nothing is
    /// shown.
    /// </summary>
    private void SetVFX(string vfxPath)
    {
        DeleteVFX();
        if (null == _polishVfx)
        {
            _polishVfx = AssetManager.Instance.HandyLoad(vfxPath, typeof(GameObject)) as GameObject;
            if (_polishVfx)
            {
                _polishVfx = GameObject.Instantiate(_polishVfx);
                // Placed at the image's origin with unit scale so the effect plays over the
                // equipment picture.
                _polishVfx.transform.parent = _equipmentImage.transform;
                _polishVfx.transform.localPosition = Vector3.zero;
                _polishVfx.transform.localScale = Vector3.one;
            }
        }
    }

    private void DeleteVFX()
    {
        if (_polishVfx != null)
        {
            GameObject.Destroy(_polishVfx);
            _polishVfx = null;
        }
    }

    #endregion

    #endregion

    #region 数据监听
    /// <summary>
    /// Rebuilds material rows only when the changed item is a material of the current mode; a
    /// change to special_item_id_2 in normal mode, for example, is ignored.
    /// </summary>
    private void OnItemDataChange(long itemId)
    {
        if (null == _currentSelected)
        {
            return;
        }
        EquipmentBaptizeInfo equipment = _currentSelected.RenderData.equipmentInfo;
        if (_polishType == PolishType.Normal && equipment.normal_item_id_1 == itemId)
        {
            OnNormalCheckBoxClicked();
        }
        else if (_polishType == PolishType.Advanced)
        {
            if (equipment.special_item_id_1 == itemId || equipment.special_item_id_2 == itemId)
            {
                OnAdvCheckBoxClicked();
            }
        }

       
    }
    #endregion

    /// <summary>
    /// Unity calls this when the dialog object is disabled, so the effect is removed even without
    /// OnClose.
    /// </summary>
    private void OnDisable()
    {
        DeleteVFX();
    }
}
