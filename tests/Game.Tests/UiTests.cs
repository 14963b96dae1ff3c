/*
 * Exercises the UI layer through xUnit facts: dialogs opened by resource path, stacked and
 * priority-queued popups, a two-button message box, the toast, a HUD entrance placed by its
 * attribute, a recycling scroll view and a stepped slider input. Probe screens subclass Dialog and
 * Popup and append each lifecycle callback to the shared ScreenLog list, so facts can assert the
 * order of state steps. Each fact starts from TestGame.Reset and an empty log, and calls
 * PlayerLoop.Tick before checks that are allowed to wait for later frames.
 */
using System;
using System.Collections.Generic;
using UI;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Screens made for these tests: the engine's placeholder prefab of the path's last segment
    /// holds them, as it holds the game's own screens. Each records its state steps.
    /// </summary>
    public static class ScreenLog
    {
        /// <summary>
        /// Filled by the probes' overrides in call order. The test constructor clears it, so
        /// index-based asserts see only the current fact's steps.
        /// </summary>
        public static readonly List<string> Steps = new List<string>();
    }

    /// <summary>
    /// Logs every lifecycle step under the instance name, which is the clone name Unity gives an
    /// instantiated prefab.
    /// </summary>
    public class ProbeDialog : Dialog
    {
        public override void OnCreate(UIParameter p = null) { ScreenLog.Steps.Add(name + ":Create"); }
        public override void OnOpen(UIParameter p = null) { ScreenLog.Steps.Add(name + ":Open"); }
        public override void OnShow(UIParameter p = null) { ScreenLog.Steps.Add(name + ":Show"); }
        public override void OnFocus(UIParameter p = null) { ScreenLog.Steps.Add(name + ":Focus"); }
        public override void OnLoseFocus(UIParameter p = null) { ScreenLog.Steps.Add(name + ":LoseFocus"); }
        public override void OnHide(UIParameter p = null) { ScreenLog.Steps.Add(name + ":Hide"); }
        public override void OnClose(UIParameter p = null) { ScreenLog.Steps.Add(name + ":Close"); }
        public override void OnFinalize(UIParameter p = null) { ScreenLog.Steps.Add(name + ":Finalize"); }
    }

    /// <summary>
    /// A separate type, so "Probe/ProbeDialogB" resolves to its own screen and a second dialog can
    /// sit beside the first.
    /// </summary>
    public class ProbeDialogB : ProbeDialog { }

    /// <summary>
    /// Logs by ID rather than name, because two instances of the same popup share a name and only
    /// the ID tells them apart.
    /// </summary>
    public class ProbePopup : Popup
    {
        public override void OnShow(UIParameter p = null) { ScreenLog.Steps.Add("Popup" + ID + ":Show"); }
        public override void OnFocus(UIParameter p = null) { ScreenLog.Steps.Add("Popup" + ID + ":Focus"); }
        public override void OnLoseFocus(UIParameter p = null) { ScreenLog.Steps.Add("Popup" + ID + ":LoseFocus"); }
        public override void OnClose(UIParameter p = null) { ScreenLog.Steps.Add("Popup" + ID + ":Close"); }
    }

    /// <summary>
    /// Distinct types let the queue fact check each queued popup by path with IsPopupExist.
    /// </summary>
    public class ProbeQueuedPopup : ProbePopup { }

    public class ProbeUrgentPopup : ProbePopup { }

    /// <summary>
    /// The attribute gives the entrance's name, its prefab path and the Left anchor, and the HUD
    /// fact asserts it lands under leftAnchor and not under rightAnchor.
    /// </summary>
    [HUDDetail("ProbeEntrance", "Prefab/UI/Huds/PublicHudEntrance/ProbeEntrance", ENUM_HUDAnchor.Left)]
    public class ProbeEntrance : MonoBehaviour, SimpleContainer.IElement
    {
        public bool visible = true;
        /// <summary>
        /// Set only by Init, so a true value shows the HUD called Init on the spawned entrance.
        /// </summary>
        public bool initialized;
        public GameObject Go { get { return gameObject; } }
        public bool Visible { get { return visible; } }
        public void Init() { initialized = true; }
        public void Dispose() { }
    }

    public class UiTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for every fact, so this runs before each one.
        /// </summary>
        public UiTests()
        {
            TestGame.Reset();
            ScreenLog.Steps.Clear();
        }

        public void Dispose()
        {
            // Runs after each fact, so state left by one fact is reset before the next one runs.
            TestGame.Reset();
        }

        [Fact]
        public void DialogOpenedByPathRunsStateChainAndCloseReturnsIt()
        {
            var dlg = UIManager.inst.OpenDlg("Probe/ProbeDialog");

            Assert.IsType<ProbeDialog>(dlg);
            Assert.True(dlg._state.isStatesFocused);
            Assert.True(dlg.gameObject.activeSelf);
            // Log entries are rewritten to a fixed clone name, so the assert only checks the order
            // Create, Open, Show, Focus.
            Assert.Equal(new[] { "ProbeDialog(Clone):Create", "ProbeDialog(Clone):Open", "ProbeDialog(Clone):Show", "ProbeDialog(Clone):Focus" },
                ScreenLog.Steps.ConvertAll(s => s.Replace(dlg.name, "ProbeDialog(Clone)")));
            Assert.Same(dlg, UIManager.inst.GetDlg<ProbeDialog>("Probe/ProbeDialog"));

            ScreenLog.Steps.Clear();
            UIManager.inst.CloseDlg();
            // One 0.02 s frame passes before the checks, so the remaining close steps may complete
            // on a later frame.
            PlayerLoop.Tick(0.02f);

            // Cutting each entry at ':' drops the instance name and keeps only the step.
            Assert.Equal(new[] { ":LoseFocus", ":Hide", ":Close", ":Finalize" },
                ScreenLog.Steps.ConvertAll(s => s.Substring(s.IndexOf(':'))));
            Assert.True(dlg._state.isStatesInvalid);
            Assert.False(UIManager.inst.IsDlgExist("Probe/ProbeDialog"));
            // Unity's overloaded == reports a destroyed object as null, which is how this checks
            // that the dialog was finalized and removed.
            Assert.True(dlg == null);
        }

        [Fact]
        public void SecondDialogHidesTheFirstAndBackShowsItAgain()
        {
            var first = UIManager.inst.OpenDlg("Probe/ProbeDialog");
            var second = UIManager.inst.OpenDlg("Probe/ProbeDialogB");

            // Opening the second dialog leaves the first set up but inactive and unfocused, and
            // BackToPreDlg later invalidates the second and refocuses the first.
            Assert.True(first._state.isStatesSetuped);
            Assert.False(first.gameObject.activeSelf);
            Assert.True(second._state.isStatesFocused);

            UIManager.inst.BackToPreDlg();

            Assert.True(second._state.isStatesInvalid);
            Assert.True(first._state.isStatesFocused);
            Assert.True(first.gameObject.activeSelf);

            // A dialog opened outside the group closes the ones before it.
            var third = UIManager.inst.OpenDlg("Probe/ProbeDialogB", null, false);
            // The false argument opens the dialog outside the group, so the earlier dialog is
            // expected to be invalid and gone from the manager.
            Assert.True(first._state.isStatesInvalid);
            Assert.False(UIManager.inst.IsDlgExist("Probe/ProbeDialog"));
            Assert.True(third._state.isStatesFocused);
        }

        [Fact]
        public void PopupsStackAndClosingTheTopRefocusesTheOneBelow()
        {
            bool closedEvent = false;
            Action onClosed = () => closedEvent = true;
            // The handler is removed in finally, so a failed assert does not leave it attached to
            // the shared manager.
            UIManager.inst.onPopupClosed += onClosed;
            try
            {
                var a = UIManager.inst.OpenPopup("Probe/ProbePopup");
                var b = UIManager.inst.OpenPopup("Probe/ProbePopup");

                // Two opens of one path give two instances with different IDs, and the later one
                // is the top controller.
                Assert.NotEqual(a.ID, b.ID);
                Assert.True(a._state.isStatesDisplayed);
                Assert.True(b._state.isStatesFocused);
                Assert.Same(b, UIManager.inst.GetTopController());

                UIManager.inst.ClosePopup(b.ID);

                Assert.True(b._state.isStatesInvalid);
                Assert.True(a._state.isStatesFocused);
                Assert.True(closedEvent);
                // The last two log entries fix the order: b closes first, then a regains focus.
                Assert.Equal("Popup" + b.ID + ":Close", ScreenLog.Steps[ScreenLog.Steps.Count - 2]);
                Assert.Equal("Popup" + a.ID + ":Focus", ScreenLog.Steps[ScreenLog.Steps.Count - 1]);

                a.OnClickCloseBtn();
                Assert.True(UIManager.inst.IsPopupClear);
            }
            finally
            {
                UIManager.inst.onPopupClosed -= onClosed;
            }
        }

        [Fact]
        public void QueuedPopupsWaitForTheOpenOneAndComeByPriority()
        {
            var open = UIManager.inst.OpenPopup("Probe/ProbePopup");
            // The third argument is the priority. Both popups wait while another popup is open, so
            // IsPopupExist does not see them, though IsPopupExist2 does.
            UIManager.inst.priorityPopupQueue.OpenPopup("Probe/ProbeQueuedPopup", null, 1);
            UIManager.inst.priorityPopupQueue.OpenPopup("Probe/ProbeUrgentPopup", null, 5);

            Assert.False(UIManager.inst.IsPopupExist("Probe/ProbeQueuedPopup"));
            Assert.True(UIManager.inst.IsPopupExist2("Probe/ProbeQueuedPopup"));

            // Closing the open popup lets the queue release one popup: the priority 5 one comes
            // first, and the priority 1 one appears only after CloseTopPopup.
            UIManager.inst.ClosePopup(open.ID);

            Assert.True(UIManager.inst.IsPopupExist("Probe/ProbeUrgentPopup"));
            Assert.False(UIManager.inst.IsPopupExist("Probe/ProbeQueuedPopup"));

            UIManager.inst.CloseTopPopup();

            Assert.True(UIManager.inst.IsPopupExist("Probe/ProbeQueuedPopup"));
        }

        [Fact]
        public void MessageBoxAnswersThroughItsCallbackAndCloses()
        {
            string answer = null;
            UIManager.inst.OpenPopup("MessageBoxWith2Buttons", new MessageBoxWith2Buttons.Parameter
            {
                title = "t", content = "c", yes = "Y", no = "N",
                yesCallback = () => answer = "yes", noCallback = () => answer = "no"
            });
            var box = (MessageBoxWith2Buttons)UIManager.inst.GetPopup("MessageBoxWith2Buttons");
            Assert.Equal("c", box.contentLabel.text);

            // Touching the no button is expected to run noCallback and close the box, leaving no
            // popup open.
            TestGame.Touch(box.noButton.gameObject);

            Assert.Equal("no", answer);
            Assert.True(UIManager.inst.IsPopupClear);
        }

        [Fact]
        public void ToastShowsItsTextThenHidesByItself()
        {
            bool closed = false;
            var toast = UIManager.inst.toast;

            toast.Show("saved", () => closed = true, 1f);
            // This second call comes while "saved" is showing, and the label is still expected to
            // read "saved", so the text is dropped.
            toast.Show("dropped while one shows");

            Assert.True(toast.gameObject.activeSelf);
            Assert.Equal("saved", toast.label.text);
            // Forty ticks of 0.1 s give 4 s, well past the 1 s duration, so the toast should be
            // hidden by then and its callback should have run.
            for (int i = 0; i < 40; i++)
                PlayerLoop.Tick(0.1f);
            Assert.False(toast.gameObject.activeSelf);
            Assert.True(closed);
        }

        [Fact]
        public void HudEntranceWithHudDetailLandsAtItsAnchor()
        {
            // The game shows the public HUD as its engine enters the city.
            TestGame.IdleEngine();
            UIManager.inst.ShowPublicHUD();
            PlayerLoop.Tick(0.02f);

            var hud = UIManager.inst.publicHUD;
            // The true argument also searches inactive children, so the entrance is found even if
            // it is not shown.
            var entrance = hud.leftAnchor.GetComponentInChildren<ProbeEntrance>(true);
            Assert.NotNull(entrance);
            Assert.Equal("ProbeEntrance(Clone)", entrance.name);
            Assert.True(entrance.initialized);
            Assert.Null(hud.rightAnchor.GetComponentInChildren<ProbeEntrance>(true));
            Assert.True(hud.IsShow);
        }

        [Fact]
        public void RecycleScrollViewMakesCellsOnlyForTheVisibleRows()
        {
            var root = new GameObject("RecycleRoot");
            var panel = root.AddComponent<UIPanel>();
            panel.clipping = UIDrawCall.Clipping.SoftClip;
            // NGUI reads this as centre (0, -100) and size 200 by 200. With 50-unit cells that is
            // about four visible rows, so fewer than 20 refreshes out of 100 shows that only
            // nearby rows were built.
            panel.baseClipRegion = new Vector4(0f, -100f, 200f, 200f);
            var scroll = root.AddComponent<UIScrollView>();
            scroll.movement = UIScrollView.Movement.Vertical;
            var gridGo = new GameObject("Grid");
            gridGo.transform.SetParent(root.transform, false);
            var grid = gridGo.AddComponent<UIGrid>();
            grid.cellHeight = 50f;
            grid.cellWidth = 200f;
            grid.arrangement = UIGrid.Arrangement.Vertical;
            var templateGo = new GameObject("Row");
            templateGo.transform.SetParent(gridGo.transform, false);
            var templateWidget = templateGo.AddComponent<UIWidget>();
            templateWidget.width = 200;
            templateWidget.height = 50;
            var helpGo = new GameObject("Help");
            helpGo.transform.SetParent(gridGo.transform, false);
            // The help widget is a child of the grid, and the count at the end skips it.
            var help = helpGo.AddComponent<UIWidget>();

            var recycle = root.AddComponent<RecycleScrollView>();
            recycle.grid = grid;
            recycle.helpWidget = help;
            recycle.itemTemplateList = new List<GameObject> { templateGo };
            var refreshed = new List<int>();
            recycle.OnRefreshItem = (index, useTemplate, templateIndex, go) => refreshed.Add(index);
            var data = new List<int>();
            for (int i = 0; i < 100; i++)
                data.Add(0);

            recycle.SetItemData(data);

            Assert.NotEmpty(refreshed);
            Assert.Contains(0, refreshed);
            Assert.True(refreshed.Count < 20, "only rows near the view are made, not all 100: " + refreshed.Count);
            Assert.DoesNotContain(99, refreshed);

            refreshed.Clear();
            // After scrolling to row 90, row 95 is in view and must be refreshed, and the number
            // of refreshes stays under 20.
            recycle.SetTopIndex(90);

            Assert.Contains(95, refreshed);
            Assert.True(refreshed.Count < 20);

            // New data of three rows: three cells show, none of the old rows stays.
            recycle.SetItemData(new List<int> { 0, 0, 0 });
            int shown = 0;
            // Only active cells count, so cells left over from the 100-row data must be inactive.
            foreach (Transform cell in gridGo.transform)
                if (cell.gameObject.activeSelf && cell.gameObject != helpGo)
                    shown++;
            Assert.Equal(3, shown);
            UnityEngine.Object.Destroy(root);
        }

        [Fact]
        public void StepInputSliderSnapsToStepsWithinTheAmount()
        {
            var go = new GameObject("StepInput");
            var step = go.AddComponent<UIStepInput>();
            step.input = new GameObject("Input").AddComponent<UIInput>();
            step.slider = new GameObject("Slider").AddComponent<UISlider>();
            // The prefab wires the slider's change to the step input.
            EventDelegate.Add(step.slider.onChange, step.OnSliderValueChange);
            long reported = -1;

            // The test expects 0, 5 and 23 to give values that move in steps of 5 and stay within
            // 23: slider 0.6 gives 10, and increase gives 15.
            step.SetData(0, 5, 23, v => reported = v);
            step.slider.value = 0.6f;

            Assert.Equal(10, reported);
            Assert.Equal("10", step.input.value);

            step.OnClickIncrease();
            Assert.Equal(15, reported);

            step.input.value = "400";
            // A typed 400 is expected to come back as 20, the largest multiple of 5 not above 23,
            // and the slider is expected to move to its full value of 1.
            step.OnInputSubmit();
            Assert.Equal(20, reported);
            Assert.Equal(1f, step.slider.value);
            UnityEngine.Object.Destroy(go);
        }
    }
}
