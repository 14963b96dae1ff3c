/*
 * Keeps each kind of screen in its own collection: the dialog stack (last is top), popups in
 * opening order with IDs counted up from one, and name-keyed dictionaries of HUDs, blockers and
 * preloaded dialogs. Awake builds the layer tree (UI root, cameras, one parent transform per kind)
 * and spawns the shared overlays. Every open then goes through Spawn, SpawnScreen and OpenScreen.
 * When the last popup closes, PriorityPopupQueue gets its turn, and when no window is left
 * OnWindowClear is raised. Dispose tears everything down with Disposing set, so no queued popup
 * opens meanwhile.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UI
{
    /// <summary>
    /// Opens every screen of the game by the path of its prefab: dialogs (Prefab/UI/Dialogs/...)
    /// on a stack, where only the top one shows; popups (Prefab/UI/Popups/...) stacked over them,
    /// where only the top one has the focus; HUDs (Prefab/UI/Huds/...) and system blockers
    /// (Prefab/UI/SystemBlockers/...) by name. The last segment of the path names the screen's
    /// class. Each screen runs UIControler's state chain: opening runs Create, Open, Show and
    /// Focus, closing runs them back down to Destroy.
    /// </summary>
    public class UIManager : MonoBehaviour
    {
        /// <summary>
        /// Prefixes of the paths given to OpenDlg, OpenPopup, ShowHud and ShowSystemBlocker;
        /// callers pass only the rest, e.g. OpenDlg(DialogType.IAPStoreDialog) loads
        /// "Prefab/UI/Dialogs/IAP/IAPStoreDialog".
        /// </summary>
        public const string DIALOG_PATH = "Prefab/UI/Dialogs/";
        public const string POPUP_PATH = "Prefab/UI/Popups/";
        public const string HUD_PATH = "Prefab/UI/Huds/";
        public const string BLOCKER_PATH = "Prefab/UI/SystemBlockers/";

        public static class DialogType
        {
            public const string IAPStoreDialog = "IAP/IAPStoreDialog";
        }

        private static UIManager _inst;

        /// <summary>
        /// The scene's UI manager; made on first use when no scene object holds one.
        /// </summary>
        public static UIManager inst
        {
            get
            {
                if (_inst == null)
                {
                    // AddComponent runs the new component's Awake at once, which sets _inst itself
                    // and builds all layers before the getter returns.
                    var go = new GameObject("UIManager");
                    _inst = go.AddComponent<UIManager>();
                }
                return _inst;
            }
        }

        public UIRoot uiRoot;
        public Camera ui2DCamera;
        public Camera ui2DOverlayCamera;
        /// <summary>The camera of the city scene, turned on once the city's background is in.</summary>
        public CityCamera cityCamera;
        /// <summary>The camera of the world map.</summary>
        public TileCamera tileCamera;
        public Toast toast;
        public SystemAnnouncement systemAnnouncement;
        public SplashScreen splashScreen;
        public CloudScreen Cloud;
        public PublicHUD publicHUD;
        /// <summary>
        /// Made in Awake when not set in the scene; ClosePopup and CloseAllPopup use it, so it has
        /// to exist before any popup closes.
        /// </summary>
        public PriorityPopupQueue priorityPopupQueue;

        /// <summary>
        /// Set around the opening of a screen that the game opens by itself (not on a touch), so
        /// that the screen's open and close traces say so.
        /// </summary>
        public bool AutoOpen;

        public bool Disposing { get; private set; }

        public event Action onPopupOpened;
        public event Action onPopupClosed;

        /// <summary>
        /// Raised when the last dialog or popup closes and none is left on screen.
        /// </summary>
        public event Action OnWindowClear;

        Transform _dialogRoot;
        Transform _popupRoot;
        Transform _hudRoot;
        Transform _blockerRoot;

        /// <summary>
        /// The last element is the top dialog; OpenDlg hides the ones below it rather than
        /// destroying them.
        /// </summary>
        readonly List<Dialog> _dialogStack = new List<Dialog>();
        /// <summary>
        /// Kept in opening order, so the last one is the popup with the focus.
        /// </summary>
        readonly List<Popup> _popups = new List<Popup>();
        readonly Dictionary<string, Hud> _huds = new Dictionary<string, Hud>();
        readonly Dictionary<string, UIControler> _blockers = new Dictionary<string, UIControler>();
        /// <summary>
        /// Dialogs loaded ahead by _CreateDlgUIAsync, inactive and off the stack, keyed by the path
        /// without DIALOG_PATH.
        /// </summary>
        readonly Dictionary<string, Dialog> _preloadedDialogs = new Dictionary<string, Dialog>();
        /// <summary>
        /// Last ID handed out; it is incremented before use, so the first popup gets 1 and an ID is
        /// not handed out twice while the count has not wrapped.
        /// </summary>
        int _popupID;
        /// <summary>
        /// Number of occluding screens open; SetOcclusion keeps it at zero or above.
        /// </summary>
        int _occlusionCount;

        void Awake()
        {
            // A scene object's Awake replaces whatever instance was set, and DontDestroyOnLoad
            // keeps it across scene loads.
            _inst = this;
            DontDestroyOnLoad(gameObject);
            // Only references left empty in the scene are made here. The order matters: the
            // cameras are parented to uiRoot and the screen layers to the cameras, so uiRoot and
            // the cameras come first.
            if (uiRoot == null)
                uiRoot = NewLayer("UI Root", transform).gameObject.AddComponent<UIRoot>();
            if (ui2DCamera == null)
                ui2DCamera = NewLayer("Camera", uiRoot.transform).gameObject.AddComponent<Camera>();
            if (ui2DOverlayCamera == null)
                ui2DOverlayCamera = NewLayer("OverlayCamera", uiRoot.transform).gameObject.AddComponent<Camera>();
            if (cityCamera == null)
            {
                // Camera and CityCamera are added to the same new object, and cityCamera is that
                // CityCamera component.
                cityCamera = NewLayer("CityCamera", transform).gameObject.AddComponent<Camera>().gameObject.AddComponent<CityCamera>();
                // It takes the touches of the city's buildings (layer "City") only.
                cityCamera.GetComponent<Camera>().cullingMask = LayerMask.GetMask("City");
                cityCamera.gameObject.AddComponent<UICamera>();
            }
            if (tileCamera == null)
                tileCamera = NewLayer("TileCamera", transform).gameObject.AddComponent<Camera>().gameObject.AddComponent<TileCamera>();
            // HUDs, dialogs and popups all sit under the 2D camera; blockers go under the overlay
            // camera, as do the toast, splash screen and announcement below.
            _hudRoot = NewLayer("Huds", ui2DCamera.transform);
            _dialogRoot = NewLayer("Dialogs", ui2DCamera.transform);
            _popupRoot = NewLayer("Popups", ui2DCamera.transform);
            _blockerRoot = NewLayer("SystemBlockers", ui2DOverlayCamera.transform);
            if (priorityPopupQueue == null)
                priorityPopupQueue = new PriorityPopupQueue();
            if (toast == null)
            {
                // Spawn gives null when the prefab can't be loaded, leaving toast null;
                // ShowBasicToast and ShowEquipmentSuitBenefitChangeTip check for that.
                var go = Spawn("Prefab/UI/Common/Toast", ui2DOverlayCamera.transform);
                if (go != null)
                {
                    toast = go.GetComponent<Toast>();
                    toast.Hide();
                }
            }
            if (splashScreen == null)
            {
                var go = Spawn("Prefab/UI/Common/SplashScreen", ui2DOverlayCamera.transform);
                if (go != null)
                {
                    splashScreen = go.GetComponent<SplashScreen>();
                    // The splash screen, the announcement and the public HUD start inactive, while
                    // the toast is hidden through its own Hide.
                    go.SetActive(false);
                }
            }
            if (systemAnnouncement == null)
            {
                var go = Spawn("Prefab/UI/Common/SystemAnnouncement", ui2DOverlayCamera.transform);
                if (go != null)
                {
                    systemAnnouncement = go.GetComponent<SystemAnnouncement>();
                    go.SetActive(false);
                }
            }
            if (publicHUD == null)
            {
                var go = Spawn(HUD_PATH + "PublicHUD", _hudRoot);
                if (go != null)
                {
                    publicHUD = go.GetComponent<PublicHUD>();
                    go.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Makes an empty child at the parent's origin with unit scale, so whatever is placed under
        /// it keeps its own local position and scale.
        /// </summary>
        static Transform NewLayer(string name, Transform parent)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent);
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            return go.transform;
        }

        /// <summary>
        /// Loads the prefab synchronously and instantiates it under parent with NGUITools.AddChild;
        /// a failed load is logged and gives null.
        /// </summary>
        static GameObject Spawn(string path, Transform parent)
        {
            var prefab = AssetManager.Instance.Load(path) as GameObject;
            if (prefab == null)
            {
                D.Error("Can't load path=" + path);
                return null;
            }
            return NGUITools.AddChild(parent.gameObject, prefab);
        }

        /// <summary>
        /// Gives null when loading fails or when the prefab holds no T; in that second case the
        /// instance is destroyed so it is not left in the hierarchy.
        /// </summary>
        static T SpawnScreen<T>(string path, Transform parent) where T : UIControler
        {
            var go = Spawn(path, parent);
            if (go == null)
                return null;
            var screen = go.GetComponent<T>();
            if (screen == null)
            {
                D.Error("{0} holds no {1}", path, typeof(T).Name);
                Destroy(go);
            }
            return screen;
        }

        static void Raise(Action action)
        {
            if (action != null)
                action();
        }

        /// <summary>
        /// The one opening order for every kind of screen here. A HUD or blocker shown again reruns
        /// the whole chain, Create included, on the same instance.
        /// </summary>
        static void OpenScreen(UIControler screen, UIControler.UIParameter param)
        {
            screen.Create(param);
            screen.Open(param);
            screen.Show(param);
            screen.Focus(param);
        }

        #region Dialogs

        /// <summary>
        /// Opens the dialog on top of the stack (group) or in place of all open ones, closing the
        /// popups first with destroy_popups; popups kept stay over it (open_top_popup).
        /// </summary>
        public Dialog OpenDlg(string dlgPath, UIControler.UIParameter param = null, bool group = true,
            bool open_top_popup = true, bool destroy_popups = true, Action on_complete = null)
        {
            // CloseAllPopup also empties the priority queue. With destroy_popups false, popups
            // already open stay above the new dialog.
            if (destroy_popups)
                CloseAllPopup();
            if (!group)
            {
                // Not grouped: every open dialog is destroyed, so the new one is alone on the
                // stack.
                CloseAllDialogs(null);
            }
            else
            {
                // Grouped: the current top is only hidden, with the new dialog's param, and stays
                // on the stack for BackToPreDlg.
                var current = TopDialog;
                if (current != null)
                    current.Hide(param);
            }

            Dialog dlg;
            // A preloaded dialog is used once and its entry dropped, so a later OpenDlg of the
            // same path loads a new one. The null check covers a preloaded object destroyed
            // meanwhile, through Unity's overloaded ==.
            if (_preloadedDialogs.TryGetValue(dlgPath, out dlg) && dlg != null)
                dlg.gameObject.SetActive(true);
            else
                dlg = SpawnScreen<Dialog>(DIALOG_PATH + dlgPath, _dialogRoot);
            _preloadedDialogs.Remove(dlgPath);
            // On failure the previous top, already hidden, gets the focus back and null is
            // returned without raising on_complete; with group false nothing is left to focus.
            if (dlg == null)
            {
                var below = TopDialog;
                if (below != null)
                    below.Focus();
                return null;
            }
            // dialogPath is set before the push so GetDlg can find it, and the push comes before
            // OpenScreen, so TopDialog is already the new dialog while its state chain runs.
            dlg.dialogPath = dlgPath;
            _dialogStack.Add(dlg);
            OpenScreen(dlg, param);
            Raise(on_complete);
            return dlg;
        }

        /// <summary>
        /// Loads a dialog ahead of its first opening and keeps it hidden, so that OpenDlg of the
        /// same path uses it.
        /// </summary>
        public void _CreateDlgUIAsync(string dlgPath)
        {
            // A second call made while the first load is still pending starts another load; the
            // ContainsKey check in the callback keeps only the first result.
            if (_preloadedDialogs.ContainsKey(dlgPath))
                return;
            AssetManager.Instance.LoadAsync(DIALOG_PATH + dlgPath, (obj, ret) =>
            {
                var prefab = obj as GameObject;
                // this == null catches a manager destroyed before the load finished, through
                // Unity's overloaded ==.
                if (!ret || prefab == null || this == null || _preloadedDialogs.ContainsKey(dlgPath))
                    return;
                var go = NGUITools.AddChild(_dialogRoot.gameObject, prefab);
                var dlg = go.GetComponent<Dialog>();
                if (dlg == null)
                {
                    Destroy(go);
                    return;
                }
                // Stays inactive under the dialog layer and off the stack until OpenDlg takes it.
                go.SetActive(false);
                _preloadedDialogs[dlgPath] = dlg;
            });
        }

        Dialog TopDialog
        {
            get { return _dialogStack.Count > 0 ? _dialogStack[_dialogStack.Count - 1] : null; }
        }

        /// <summary>
        /// Closes the top dialog and shows the one below it again.
        /// </summary>
        public void BackToPreDlg(Dialog.DialogParameter closeParam = null, Dialog.DialogParameter backParam = null)
        {
            var top = TopDialog;
            if (top == null)
                return;
            // Popped before Destroy, so the dialog below is already TopDialog when it receives
            // Focus with backParam.
            _dialogStack.RemoveAt(_dialogStack.Count - 1);
            top.Destroy(closeParam);
            var below = TopDialog;
            if (below != null)
                below.Focus(backParam);
            CheckWindowClear();
        }

        /// <summary>
        /// Goes back the given number of dialogs.
        /// </summary>
        public void BackToPreDlg(int steps)
        {
            // Stops once the stack is empty: steps 3 with two dialogs open runs BackToPreDlg
            // twice, and OnWindowClear is raised on the second run if no popup is open.
            for (int i = 0; i < steps && _dialogStack.Count > 0; i++)
                BackToPreDlg();
        }

        /// <summary>
        /// Closes every open dialog, top first.
        /// </summary>
        public void CloseDlg(UIControler.UIParameter param = null)
        {
            // No dialog is left to focus; OnWindowClear is raised only if no popup is open either.
            CloseAllDialogs(param);
            CheckWindowClear();
        }

        void CloseAllDialogs(UIControler.UIParameter param)
        {
            // Each dialog is popped before it is destroyed, so the stack never lists one being
            // torn down; null entries are just dropped.
            while (_dialogStack.Count > 0)
            {
                var top = _dialogStack[_dialogStack.Count - 1];
                _dialogStack.RemoveAt(_dialogStack.Count - 1);
                if (top != null)
                    top.Destroy(param);
            }
        }

        public T GetDlg<T>(string dlgPath) where T : Dialog
        {
            // Searched from the top, so the newest of several dialogs with the same path is
            // returned; one of another type gives null through the as cast.
            for (int i = _dialogStack.Count - 1; i >= 0; i--)
            {
                if (_dialogStack[i].dialogPath == dlgPath)
                    return _dialogStack[i] as T;
            }
            return null;
        }

        public bool IsDlgExist(string dlgPath)
        {
            return GetDlg<Dialog>(dlgPath) != null;
        }

        public bool IsDialogClear
        {
            get { return _dialogStack.Count == 0; }
        }

        #endregion

        #region Popups

        public Popup OpenPopup(string popupPath, UIControler.UIParameter param = null, Action on_complete = null)
        {
            // Spawning comes first: if it fails, the current top popup keeps its focus and nothing
            // else changes.
            var popup = SpawnScreen<Popup>(POPUP_PATH + popupPath, _popupRoot);
            if (popup == null)
                return null;
            var below = TopPopup;
            if (below != null)
                below.LoseFocus();
            // The popup is pushed before OpenScreen, so it is TopPopup while its chain runs, and
            // onPopupOpened comes after Focus.
            popup.ID = ++_popupID;
            popup.popupPath = popupPath;
            _popups.Add(popup);
            OpenScreen(popup, param);
            Raise(onPopupOpened);
            Raise(on_complete);
            return popup;
        }

        Popup TopPopup
        {
            get { return _popups.Count > 0 ? _popups[_popups.Count - 1] : null; }
        }

        public void ClosePopup(int popupID, UIControler.UIParameter param = null, Action onClosed = null)
        {
            // Any popup can be closed by ID, not only the top one; an unknown ID does nothing, and
            // no event is raised.
            int index = _popups.FindIndex(p => p.ID == popupID);
            if (index < 0)
                return;
            var popup = _popups[index];
            bool wasTop = index == _popups.Count - 1;
            _popups.RemoveAt(index);
            popup.Destroy(param);
            // Only closing the top popup moves the focus; closing a lower one leaves the top as it
            // is.
            if (wasTop)
            {
                var top = TopPopup;
                if (top != null)
                    top.Focus();
            }
            Raise(onClosed);
            Raise(onPopupClosed);
            // When the last popup closes, the queue opens its next waiting popup unless Dispose is
            // running. If one opens, CheckWindowClear then finds it and does not raise
            // OnWindowClear.
            if (_popups.Count == 0 && !Disposing)
                priorityPopupQueue.OpenNext();
            CheckWindowClear();
        }

        public void CloseTopPopup(UIControler.UIParameter param = null)
        {
            var top = TopPopup;
            if (top != null)
                ClosePopup(top.ID, param);
        }

        public void CloseAllPopup(UIControler.UIParameter param = null)
        {
            // The queue is emptied first, so closing the last popup below does not open a waiting
            // one in its place.
            priorityPopupQueue.Clear();
            // Closed from the top down, so each ClosePopup passes the focus to the popup below,
            // which is the next one closed.
            while (_popups.Count > 0)
                ClosePopup(_popups[_popups.Count - 1].ID, param);
        }

        public Popup GetPopup(string popupPath)
        {
            for (int i = _popups.Count - 1; i >= 0; i--)
            {
                if (_popups[i].popupPath == popupPath)
                    return _popups[i];
            }
            return null;
        }

        public bool IsPopupExist(string popupPath)
        {
            return GetPopup(popupPath) != null;
        }

        /// <summary>
        /// Like IsPopupExist, and also true while the popup waits in the priority queue.
        /// </summary>
        public bool IsPopupExist2(string popupPath)
        {
            return IsPopupExist(popupPath) || priorityPopupQueue.Contains(popupPath);
        }

        public bool IsPopupClear
        {
            get { return _popups.Count == 0; }
        }

        /// <summary>
        /// The screen that has the focus: the top popup, else the top dialog.
        /// </summary>
        public UIControler GetTopController()
        {
            if (TopPopup != null)
                return TopPopup;
            return TopDialog;
        }

        #endregion

        #region Message boxes and toasts

        public void ShowConfirmationBox(string title, string content, string confirmText, string cancelText,
            ChooseConfirmationBox.ButtonState state, Action confirmCallback, Action cancelCallback = null)
        {
            // Opened directly, not through the priority queue, so it stacks at once over any popup
            // already open.
            OpenPopup("ChooseConfirmationBox", new ChooseConfirmationBox.Parameter
            {
                title = title,
                content = content,
                confirmText = confirmText,
                cancelText = cancelText,
                buttonState = state,
                onConfirm = confirmCallback,
                onCancel = cancelCallback
            });
        }

        /// <summary>
        /// Shows the localized text of the term as a toast.
        /// </summary>
        public void ShowBasicToast(string term)
        {
            if (toast != null)
                toast.Show(Utils.XLAT(term));
        }

        /// <summary>
        /// Tells, as a toast, what a change of worn equipment changed: the benefits added and
        /// removed, and the enhance resonance tier gained or lost.
        /// </summary>
        public void ShowEquipmentSuitBenefitChangeTip(List<Benefits.BenefitValuePair> addedBenefits, List<Benefits.BenefitValuePair> removedBenefits,
            ConfigEquipmentSuitEnhanceInfo addSuitEnhance, ConfigEquipmentSuitEnhanceInfo delSuitEnhance)
        {
            List<string> lines = new List<string>();
            // Added benefits come first, green with a plus, then removed ones, red with a minus;
            // [-] ends each NGUI color tag.
            AddBenefitLines(lines, addedBenefits, "[00ff00]+");
            AddBenefitLines(lines, removedBenefits, "[ff0000]-");
            string resonance = Utils.XLAT("forge_enhance_resonance_benefit");
            // enhanceValue is a fraction shown as a percent: 0.25 gives "+25%".
            if (addSuitEnhance != null)
                lines.Add("[00ff00]" + resonance + " +" + (addSuitEnhance.enhanceValue * 100) + "%[-]");
            if (delSuitEnhance != null)
                lines.Add("[ff0000]" + resonance + " -" + (delSuitEnhance.enhanceValue * 100) + "%[-]");
            // Nothing is shown when both lists give no line and neither resonance tier is set.
            if (toast != null && lines.Count > 0)
                toast.Show(string.Join("\n", lines));
        }

        static void AddBenefitLines(List<string> lines, List<Benefits.BenefitValuePair> benefits, string prefix)
        {
            if (benefits == null)
                return;
            foreach (Benefits.BenefitValuePair pair in benefits)
            {
                // A benefit whose property comes back null adds no line.
                PropertyDefinition property = ConfigManager.inst.DB_Properties[pair.internalID];
                if (property != null)
                    lines.Add(prefix + property.Name + " " + property.ConvertToDisplayString(pair.value, false, true) + "[-]");
            }
        }

        #endregion

        #region HUDs and system blockers

        /// <summary>
        /// Shows the public HUD, placing its entrances the first time.
        /// </summary>
        public void ShowPublicHUD()
        {
            if (publicHUD != null)
                publicHUD.ShowHUD();
        }

        public Hud ShowHud(string hudName, UIControler.UIParameter param = null)
        {
            Hud hud;
            // One HUD per name is spawned and then reused; a cached HUD destroyed meanwhile is
            // spawned again.
            if (!_huds.TryGetValue(hudName, out hud) || hud == null)
            {
                hud = SpawnScreen<Hud>(HUD_PATH + hudName, _hudRoot);
                if (hud == null)
                    return null;
                hud.hudName = hudName;
                _huds[hudName] = hud;
            }
            OpenScreen(hud, param);
            return hud;
        }

        /// <summary>Closes the ring of buttons of the kingdom map's selected tile.</summary>
        public void CloseKingdomTouchCircle()
        {
            PVPSystem.Instance.Controller.CloseCircle();
        }

        public void HideHud(string hudName, UIControler.UIParameter param = null)
        {
            Hud hud;
            // Only hides: the HUD stays cached, so the next ShowHud of that name reuses the same
            // instance.
            if (_huds.TryGetValue(hudName, out hud) && hud != null)
                hud.Hide(param);
        }

        /// <summary>
        /// Loads the timers' HUD under the HUD layer.
        /// </summary>
        public void InitTimerHud()
        {
            // Looks for the clone's default name so that a second call spawns no second timer HUD;
            // it is not put into _huds, so Dispose leaves it alone.
            if (_hudRoot.Find("TimerHud(Clone)") == null)
                Spawn(HUD_PATH + "TimerHud", _hudRoot);
        }

        public void ShowSystemBlocker(string blockerName, UIControler.UIParameter param = null)
        {
            UIControler blocker;
            if (!_blockers.TryGetValue(blockerName, out blocker) || blocker == null)
            {
                // A blocker can be any UIControler, placed under the overlay camera's layer and
                // kept by name.
                blocker = SpawnScreen<UIControler>(BLOCKER_PATH + blockerName, _blockerRoot);
                if (blocker == null)
                    return;
                _blockers[blockerName] = blocker;
            }
            OpenScreen(blocker, param);
        }

        public void HideSystemBlocker(string blockerName, UIControler.UIParameter param = null)
        {
            UIControler blocker;
            if (_blockers.TryGetValue(blockerName, out blocker))
            {
                // Unlike HideHud, this destroys the blocker and drops it from the dictionary, so
                // the next ShowSystemBlocker spawns it again.
                _blockers.Remove(blockerName);
                if (blocker != null)
                    blocker.Destroy(param);
            }
        }

        public void EnableUI2DTouchAndMouse(bool enable = true)
        {
            // Does nothing when the 2D camera carries no NGUI UICamera; otherwise it turns that
            // camera's touch and mouse handling on or off.
            var uiCamera = ui2DCamera.GetComponent<UICamera>();
            if (uiCamera != null)
                uiCamera.enabled = enable;
        }

        /// <summary>
        /// Counts the open screens that cover the whole view (UIControler.isOcclusive).
        /// </summary>
        public void SetOcclusion(bool occlude)
        {
            // Each true adds one and each false takes one away, floored at zero: two occluding
            // screens open and one closed leaves 1, still occluded.
            _occlusionCount = Mathf.Max(0, _occlusionCount + (occlude ? 1 : -1));
        }

        public bool IsOccluded
        {
            get { return _occlusionCount > 0; }
        }

        #endregion

        void CheckWindowClear()
        {
            // Checked after every close, so OnWindowClear is raised each time a close leaves
            // neither dialogs nor popups.
            if (_popups.Count == 0 && _dialogStack.Count == 0)
                Raise(OnWindowClear);
        }

        /// <summary>
        /// Closes every screen, as on leaving the game; Disposing is true meanwhile.
        /// </summary>
        public void Dispose()
        {
            // Disposing stops ClosePopup from opening queued popups, and the finally clears it
            // even if a Destroy throws.
            Disposing = true;
            try
            {
                CloseAllPopup();
                CloseDlg();
                // The keys are copied first because HideSystemBlocker removes from _blockers while
                // this loop runs.
                foreach (var name in new List<string>(_blockers.Keys))
                    HideSystemBlocker(name);
                foreach (var hud in _huds.Values)
                {
                    if (hud != null)
                        hud.Destroy();
                }
                // The HUDs are destroyed without HideHud and the cache emptied, so a later ShowHud
                // spawns them again.
                _huds.Clear();
            }
            finally
            {
                Disposing = false;
            }
        }

        void OnDestroy()
        {
            // Only the current instance clears the reference, so destroying a second manager
            // leaves inst pointing at the live one.
            if (_inst == this)
                _inst = null;
        }
    }
}
