/*
 * Drives the hero artifact screen, which has two tabs: tab 0 is a bag of owned artifacts filtered
 * by weapon type, and tab 1 lists craftable artifacts grouped by suit. OnOpen subscribes to the
 * manager's responses, the two tab bars and item data changes, and OnClose removes the same
 * handlers. RefreshView then rebuilds whichever tab _curTabIndex names. A separate selection field
 * is kept for each tab, and the button handlers use the one that matches _curTabIndex before they
 * call HeroArtifactManager or open a popup. Every server response and every item data change runs
 * RefreshView again.
 */
using System;
using System.Collections.Generic;
using DB;
using UI;
using UnityEngine;

public class HeroArtifactMainDialog : Dialog {
    
    /// <summary>
    /// When artifactType is not None, OnOpen starts on the bag tab with that type's filter already
    /// chosen.
    /// </summary>
    public class OpenParamter : DialogParameter {
        public HeroArtifactType artifactType = HeroArtifactType.None;
    }

    public HeroArtifactMainView mainView;

    private List<ParliamentInfo> _parliamentInfoList;
    private List<HeroArtifactDataVO> _dataVOList;
    /// <summary>
    /// Suit grouping for the make tab. It is fetched on first need and then reused; neither
    /// RefreshView nor any response handler reloads it.
    /// </summary>
    private Dictionary<string, List<HeroArtifactGroupVO>> _groupVODicBySuitName;

    /// <summary>
    /// Starts at 1, so the dialog opens on the make tab unless the open parameter names an artifact
    /// type.
    /// </summary>
    private int _curTabIndex = 1;
    /// <summary>
    /// The bag and make selections are stored apart, so switching tabs keeps each one.
    /// </summary>
    private HeroArtifactDataVO _selectDataVO;
    private HeroArtifactDataVO _selectMakeDataVO;
    /// <summary>
    /// None means no filter. OnBagTabSelectedHandler overwrites it whenever a bag tab is chosen.
    /// </summary>
    private HeroArtifactType _heroArfifactType;

    /// <summary>
    /// Stays true until the make tab has been shown once, so the default make selection is applied
    /// only on the first visit.
    /// </summary>
    private bool _first = true;

    public override void OnOpen(UIControler.UIParameter orgParam = null) {
        base.OnOpen(orgParam);

        if (orgParam != null) {
            var openParam = orgParam as OpenParamter;
            if (openParam.artifactType != HeroArtifactType.None) {
                _curTabIndex = 0;
                _heroArfifactType = openParam.artifactType;
            }
        }

        HeroArtifactManager.Instance.OnResponseEquipArtifact += OnResponseEquipArtifact;
        HeroArtifactManager.Instance.OnResponseMakeArtifact += OnResponseMakeArtifact;
        HeroArtifactManager.Instance.OnResponseEnhanceArtifact += OnResponseEnhanceArtifact;
        HeroArtifactManager.Instance.OnResponseDecomposeArtifact += OnResponseDecomposeArtifact;
        mainView.tab.OnSelectedHandler += OnSelectedHandler;
        mainView.bagView.tab.OnSelectedHandler += OnBagTabSelectedHandler;
        // Item changes such as materials spent or artifacts gained refresh the counters and the
        // bag.
        DBManager.inst.DB_Item.onDataChangedList += OnDataChangedList;

        NGUITools.SetActive(gameObject, true);

        // Each entry's id parses to a HeroArtifactType, and its priority is the bag tab index.
        // GetBabTabIndexByType and OnBagTabSelectedHandler convert between the two in both
        // directions.
        _parliamentInfoList = ConfigManager.inst.DB_Parliament.GetParliamentInfoList();
        // The bag tabs must exist before RefreshView, because tab 0 sets the bag tab's
        // SelectedIndex.
        mainView.bagView.SetTab(_parliamentInfoList);
        RefreshView();
    }

    /// <summary>
    /// Removes exactly the handlers OnOpen added, so a reopened dialog does not receive each event
    /// twice.
    /// </summary>
    public override void OnClose(UIControler.UIParameter orgParam = null) {
        HeroArtifactManager.Instance.OnResponseEquipArtifact -= OnResponseEquipArtifact;
        HeroArtifactManager.Instance.OnResponseMakeArtifact -= OnResponseMakeArtifact;
        HeroArtifactManager.Instance.OnResponseEnhanceArtifact -= OnResponseEnhanceArtifact;
        HeroArtifactManager.Instance.OnResponseDecomposeArtifact -= OnResponseDecomposeArtifact;
        mainView.tab.OnSelectedHandler -= OnSelectedHandler;
        mainView.bagView.tab.OnSelectedHandler -= OnBagTabSelectedHandler;
        DBManager.inst.DB_Item.onDataChangedList -= OnDataChangedList;

        base.OnClose(orgParam);
    }

    /// <summary>
    /// Updates the material counters and then rebuilds the current tab. Assigning a new
    /// SelectedIndex is relied on to raise OnSelectedHandler. When the bar already shows
    /// _curTabIndex, the handler is called directly instead, so the tab is rebuilt in both cases.
    /// </summary>
    private void RefreshView() {
        mainView.SetData();

        if (mainView.tab.SelectedIndex == _curTabIndex) {
            OnSelectedHandler(_curTabIndex);
        } else {
            mainView.tab.SelectedIndex = _curTabIndex;
        }
    }

    /// <summary>
    /// Runs for both tab bar events and direct calls, and records the chosen tab first so that
    /// later SetSelected calls reach the right panel.
    /// </summary>
    private void OnSelectedHandler(int index) {
        _curTabIndex = index;

        switch (index) {
            case 0:
                // Reloaded on every visit, so the bag reflects the latest make, enhance or
                // decompose result.
                _dataVOList = HeroArtifactManager.Instance.GetAllHeroArtifactData();

                var tagIndex = GetBabTabIndexByType(_heroArfifactType);
                // Uses the same pattern as RefreshView: changing the bag tab raises
                // OnBagTabSelectedHandler, and otherwise it is called directly. Either way
                // SetBagView runs.
                if (mainView.bagView.tab.SelectedIndex != tagIndex) {
                    mainView.bagView.tab.SelectedIndex = tagIndex;
                } else {
                    OnBagTabSelectedHandler(tagIndex);
                }
                break;
            case 1:
                if (_groupVODicBySuitName == null) {
                    _groupVODicBySuitName = HeroArtifactManager.Instance.GetHeroArtifactGroupVO();
                }
                mainView.SetData(_groupVODicBySuitName, OnClickMakeItem);

                if (_first) {
                    // Takes the suit the dictionary enumerator yields first, then the first
                    // artifact of that suit's first group. This needs at least one suit containing
                    // one group that holds one artifact.
                    var enumerator = _groupVODicBySuitName.GetEnumerator();
                    enumerator.MoveNext();
                    _selectMakeDataVO = enumerator.Current.Value[0].dataVOList[0];
                    mainView.SetSelected(_curTabIndex, _selectMakeDataVO, _first);
                    enumerator.Dispose();

                    _first = false;
                }

                // Any record value other than "finished" triggers the tutorial again each time the
                // make tab is shown.
                string Tutorial_Hero_Artifact = NewTutorial.Instance.GetRecordPoint("Tutorial_Hero_Artifcat");
                if ("finished" != Tutorial_Hero_Artifact) {
                    NewTutorial.Instance.TriggerHeroArtifactTutorial();
                }
                break;
        }
    }
    
    /// <summary>
    /// Finds the parliament entry whose id equals the enum's integer written as text and returns
    /// that entry's priority. For example, a type with value 3 matches id "3", and if that entry's
    /// priority is 2 the result is tab 2. None, or no matching entry, gives tab 0.
    /// </summary>
    private int GetBabTabIndexByType(HeroArtifactType heroArfifactType) {
        var tagIndex = 0;
        if (heroArfifactType != HeroArtifactType.None) {
            var internalId = (int) heroArfifactType;
            var tagInfo = _parliamentInfoList.Find(x => x.id == internalId.ToString());
            if (tagInfo != null) {
                tagIndex = tagInfo.priority;
            }
        }
        return tagIndex;
    }

    /// <summary>
    /// Works as the reverse of GetBabTabIndexByType. typeID stays 0 for tab 0, for a priority with
    /// no entry, or for an id that does not parse as a number. The cast result becomes the filter
    /// that SetBagView applies.
    /// </summary>
    private void OnBagTabSelectedHandler(int index) {
        var typeID = 0;
        if (index != 0) {
            var tagInfo = _parliamentInfoList.Find(x => x.priority == index);
            if (tagInfo != null) {
                int.TryParse(tagInfo.id, out typeID);
            }
        }

        _heroArfifactType = (HeroArtifactType) typeID;
        switch (_heroArfifactType) {
            case HeroArtifactType.All:
                break;
            case HeroArtifactType.Sword:
                break;
            case HeroArtifactType.Pike:
                break;
            case HeroArtifactType.Hammer:
                break;
            case HeroArtifactType.Dagger:
                break;
            case HeroArtifactType.Bow:
                break;
            case HeroArtifactType.Staff:
                break;
            case HeroArtifactType.Axe:
                break;
            case HeroArtifactType.Halberd:
                break;
        }

        SetBagView();
    }
    
    /// <summary>
    /// Reads _dataVOList, so the bag tab must have loaded it first. The previous selection is kept
    /// if the filtered list still contains it, matched with ==. Otherwise the first entry is
    /// selected.
    /// </summary>
    private void SetBagView() {
        var data = _dataVOList;
        if (_heroArfifactType != HeroArtifactType.None) {
            data = _dataVOList.FindAll(x => x.HeroArtifactInfo.Type == _heroArfifactType);
        }
        mainView.SetData(data, OnClickBagItem);

        if (data.Count > 0) {
            HeroArtifactDataVO equipment = null;
            if (null != _selectDataVO) {
                equipment = data.Find(x => x == _selectDataVO);
            }
            if (null != equipment) {
                _selectDataVO = equipment;
            } else {
                _selectDataVO = data[0];
            }
            mainView.SetSelected(_curTabIndex, _selectDataVO);
        } else {
            // Only the view is cleared here; _selectDataVO keeps its earlier value.
            mainView.SetSelected(_curTabIndex, null);
        }
    }

    /// <summary>
    /// Clicking the item that is already selected does nothing.
    /// </summary>
    private void OnClickBagItem(int index, HeroArtifactDataVO dataVO) {
        if (_selectDataVO == dataVO) {
            return;
        }

        _selectDataVO = dataVO;
        mainView.SetSelected(_curTabIndex, _selectDataVO);
    }

    /// <summary>
    /// The transform argument is not used here; only the artifact data decides the make selection.
    /// </summary>
    private void OnClickMakeItem(Transform transform, HeroArtifactDataVO dataVO) {
        if (_selectMakeDataVO == dataVO) {
            return;
        }

        _selectMakeDataVO = dataVO;
        mainView.SetSelected(_curTabIndex, _selectMakeDataVO);
    }

    /// <summary>
    /// Sends the current tab's selection along with its CanHandleState. The reply arrives in
    /// OnResponseEquipArtifact.
    /// </summary>
    public void OnClickEquipRemoveReplaceBtn() {
        HeroArtifactDataVO dataVO = null;
        switch (_curTabIndex) {
            case 0:
                dataVO = _selectDataVO;
                break;
            case 1:
                dataVO = _selectMakeDataVO;
                break;
        }
        HeroArtifactManager.Instance.SendRequestEquipArtifact(dataVO.HeroArtifactInfo, dataVO.CanHandleState);
    }

    /// <summary>
    /// Defaults to Sword when no filter is set. Searches suits, then groups, then artifacts, and
    /// stops at the first artifact of that type. If nothing matches, the tab does not change.
    /// </summary>
    public void OnClickGoMakeBtn() {
        var type = _heroArfifactType;
        if (type == HeroArtifactType.None) {
            type = HeroArtifactType.Sword;
        }

        if (_groupVODicBySuitName == null) {
            _groupVODicBySuitName = HeroArtifactManager.Instance.GetHeroArtifactGroupVO();
        }
        var enumerator = _groupVODicBySuitName.GetEnumerator();
        while (enumerator.MoveNext()) {
            var groupVOCount = enumerator.Current.Value.Count;
            for (var i = 0; i < groupVOCount; i++) {
                var itemDataVOCount = enumerator.Current.Value[i].dataVOList.Count;
                for (var j = 0; j < itemDataVOCount; j++) {
                    var dataVO = enumerator.Current.Value[i].dataVOList[j];
                    if (dataVO.HeroArtifactInfo.Type == type) {
                        // The tab change runs first. Through OnSelectedHandler it fills the make
                        // view and sets _curTabIndex to 1, so the SetSelected call below targets
                        // the make panel and overrides any default selection.
                        mainView.tab.SelectedIndex = 1;

                        _selectMakeDataVO = dataVO;
                        mainView.SetSelected(_curTabIndex, _selectMakeDataVO);

                        // Disposed here because the early return skips the end of the loop.
                        enumerator.Dispose();
                        return;
                    }
                }
            }
        }
    }

    public void OnClickDecomposeBtn() {
        HeroArtifactDataVO dataVO = null;
        switch (_curTabIndex) {
            case 0:
                dataVO = _selectDataVO;
                break;
            case 1:
                dataVO = _selectMakeDataVO;
                break;
        }

        // Whatever the popup does, its result returns through OnResponseDecomposeArtifact.
        UIManager.inst.OpenPopup("HeroArtifact/HeroArtifactDecomposePopup",
            new HeroArtifactDecomposePopup.OpenParameter() {dataVO = dataVO});
    }

    public void OnClickEnhanceBtn() {
        HeroArtifactDataVO dataVO = null;
        switch (_curTabIndex) {
            case 0:
                dataVO = _selectDataVO;
                break;
            case 1:
                dataVO = _selectMakeDataVO;
                break;
        }
        // An artifact that is already at maximum enhancement gets a toast instead of the enhance
        // popup.
        if (dataVO.IsEnhancedToMax) {
            UIManager.inst.toast.Show(Utils.XLAT("toast_equipment_max_upgrade"));
            return;
        }
        UIManager.inst.OpenPopup("HeroArtifact/HeroArtifactEnhancePopup",
            new HeroArtifactEnhancePopup.OpenParameter() {dataVO = dataVO});
    }

    /// <summary>
    /// Opens the purchase offer tied to the normal material's iapID. These are the same items whose
    /// counts the main view shows.
    /// </summary>
    public void OnClickPlus1Btn() {
        var itemInfo = ConfigManager.inst.DB_Items.GetItem("item_parliament_hero_artifact_material_nomral_1");
        AvalonArtifactManager.ShowIAPByGroupID(itemInfo.iapID);
    }

    /// <summary>
    /// Same as OnClickPlus1Btn, but for the rare material.
    /// </summary>
    public void OnClickPlus2Btn() {
        var itemInfo = ConfigManager.inst.DB_Items.GetItem("item_parliament_hero_artifact_material_rare_1");
        AvalonArtifactManager.ShowIAPByGroupID(itemInfo.iapID);
    }

    public void OnClickMakeBtn() {
        var requireResourceList = _selectMakeDataVO.MakeNeedResource;
        List<ResourceVO> iapResourceList = null;
        // Classifies the missing resources and fills iapResourceList through ref for the popup.
        var state = RequireResourceManager.Instance.GetResourceState(requireResourceList, ref iapResourceList);

        string title = null, message = null, btnMsg = null;
        Action<double> onBuyBtn = null;
        // Only AllCanGold gets a button label and a buy callback. The two ExistNot states open the
        // popup with a message only, and AllEnough sends the request without any popup.
        switch (state) {
            case NeedResourceState.AllCanGold:
                title = Utils.XLAT("id_uppercase_not_enough_resources");
                message = Utils.XLAT("forge_purchase_follow_materials");
                btnMsg = Utils.XLAT("hero_weapon_craft_button");
                onBuyBtn = OnClickResourceMake;
                break;
            case NeedResourceState.ExistIAPNotGold:
                title = Utils.XLAT("id_uppercase_not_enough_resources");
                message = Utils.XLAT("equipment_storage_get_more_package");
                break;
            case NeedResourceState.ExistNotIAPNotGold:
                title = Utils.XLAT("id_uppercase_not_enough_resources");
                message = Utils.XLAT("equipment_storage_no_package");
                break;
            case NeedResourceState.AllEnough:
                OnClickResourceMake(0);
                return;
        }

        RequireResourceManager.Instance.OpenNotEnoughResourcePopUp(state, title, message, iapResourceList,
            btnMsg, onBuyBtn);
    }

    /// <summary>
    /// goldCost is not used; the request carries only the selected artifact's info.
    /// </summary>
    private void OnClickResourceMake(double goldCost) {
        HeroArtifactManager.Instance.SendRequesMakeArtifact(_selectMakeDataVO.HeroArtifactInfo);
    }

    /// <summary>
    /// RefreshView rebuilds the bag and may pick a different entry. On the bag tab, the entry whose
    /// internalId matches the newly equipped artifact is then selected. After that the change popup
    /// shows the before and after artifacts.
    /// </summary>
    private void OnResponseEquipArtifact(LegendCardData legendCardData, ParliamentHeroArtifactInfo preArtifactInfo,
        ParliamentHeroArtifactInfo heroArtifactInfo, EquipmentLordDataVO.HandleState handleState) {
        RefreshView();

        switch (_curTabIndex) {
            case 0:
                var data = _dataVOList;
                if (_heroArfifactType != HeroArtifactType.None) {
                    data = _dataVOList.FindAll(x => x.HeroArtifactInfo.Type == _heroArfifactType);
                }
                var dataCount = data.Count;
                for (var i = 0; i < dataCount; i++) {
                    if (data[i].HeroArtifactInfo.internalId == heroArtifactInfo.internalId) {
                        _selectDataVO = data[i];
                        mainView.SetSelected(_curTabIndex, _selectDataVO);
                        break;
                    }
                }
                break;
            case 1:
                break;
        }

        UIManager.inst.OpenPopup("HeroArtifact/HeroArtifactChangePopup",
            new HeroArtifactChangePopup.OpenParameter {
                legendCardData = legendCardData, preArtifactInfo = preArtifactInfo,
                heroArtifactInfo = heroArtifactInfo, handleState = handleState
            });
    }

    /// <summary>
    /// The make tab's selection is not changed; only the counters, the tab and the success popup
    /// are updated.
    /// </summary>
    private void OnResponseMakeArtifact(ParliamentHeroArtifactInfo heroArtifactInfo) {
        RefreshView();

        UIManager.inst.OpenPopup("HeroArtifact/HeroArtifactSuccessPopup",
            new HeroArtifactSuccessPopup.OpenParameter {
                successType = HeroArtifactSuccessType.MakeSuccess, heroArtifactInfo = heroArtifactInfo
            });
    }

    private void OnResponseEnhanceArtifact(LegendCardData legendCardData, ParliamentHeroArtifactInfo heroArtifactInfo) {
        RefreshView();

        switch (_curTabIndex) {
            case 0:
                var data = _dataVOList;
                if (_heroArfifactType != HeroArtifactType.None) {
                    data = _dataVOList.FindAll(x => x.HeroArtifactInfo.Type == _heroArfifactType);
                }
                // After enhancement the artifact becomes the config entry named by nextInternalId,
                // so the selection follows the upgraded item. If that entry does not exist, the
                // selection SetBagView chose is kept.
                var tagArtifactInfo = ConfigManager.inst.DB_ParliamentHeroArtifact.GetData(heroArtifactInfo.nextInternalId);
                if (tagArtifactInfo != null) {
                    var dataCount = data.Count;
                    for (var i = 0; i < dataCount; i++) {
                        if (data[i].HeroArtifactInfo.internalId == tagArtifactInfo.internalId) {
                            _selectDataVO = data[i];
                            mainView.SetSelected(_curTabIndex, _selectDataVO);
                            break;
                        }
                    }
                }
                break;
            case 1:
                break;
        }
    }

    private void OnResponseDecomposeArtifact(ParliamentHeroArtifactInfo heroArtifactInfo) {
        // Cleared so that SetBagView selects the first remaining entry instead of searching for
        // the removed artifact.
        _selectDataVO = null;
        RefreshView();
    }

    /// <summary>
    /// Every item data batch causes a full refresh, including a rebuild of the current tab.
    /// </summary>
    private void OnDataChangedList(List<DataChanged> dataChangedList) {
        RefreshView();
    }
}
