/*
 * Tests Unity components in the test host, stepping frames with PlayerLoop.Tick: the language
 * picker, a UIRenderer under a clipping panel, the window yaw, the spine portrait loader, the
 * story video web view and the rebuild batching of U2DWidgetMesh. SetField uses reflection to set
 * private fields that have no public setter. Each test destroys the GameObjects it made, and the
 * tests that change global state (localization sources, asset addresses, open dialogs) put it back
 * in finally blocks.
 */
using System.Reflection;
using DB;
using I2.Loc;
using UI;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Empty Dialog and Popup types that the story video test opens through UIManager by their
    /// Probe paths.
    /// </summary>
    public class StoryVideoProbeDialog : Dialog { }

    public class StoryVideoProbePopup : Popup { }

    public class PluginsTests
    {
        static void SetField(object target, string name, object value)
        {
            // Finds only non-public instance fields; if the name is wrong, GetField returns null
            // and SetValue throws NullReferenceException.
            target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
        }

        [Fact]
        public void LanguagePickerSwitchesTheLanguageTheGameReads()
        {
            // One key with an English and a French text, so switching the language changes what
            // XLAT returns.
            var source = LanguageSource.FromCsv("Key,en,fr\nid_uppercase_okay,OKAY,D'ACCORD\n");
            LocalizationManager.AddSource(source);
            string before = LocalizationManager.CurrentLanguage;
            try
            {
                // Starts from en so that the picker's first value can be checked against it.
                LocalizationManager.CurrentLanguage = "en";
                var go = new GameObject("LanguagePicker");
                var list = go.AddComponent<UIPopupList>();
                go.AddComponent<LanguageSelection>();
                PlayerLoop.Tick(0.02f);

                Assert.Contains("fr", list.items);
                Assert.Equal("en", list.value);
                Assert.Equal("OKAY", Utils.XLAT("id_uppercase_okay"));

                // The test expects the switch to happen when the value is set, with no tick in
                // between.
                list.value = "fr";

                Assert.Equal("D'ACCORD", Utils.XLAT("id_uppercase_okay"));
                Object.DestroyImmediate(go);
            }
            finally
            {
                // Restores the sources and the language even when an assert fails, so later tests
                // read the state they had before.
                LocalizationManager.Sources.Remove(source);
                LocalizationManager.CurrentLanguage = before;
            }
        }

        [Fact]
        public void UIRendererTakesItsDrawCallsOrderAndThePanelsClipping()
        {
            var panelGo = new GameObject("Panel");
            var panel = panelGo.AddComponent<UIPanel>();
            panel.sortingOrder = 7;
            panel.clipping = UIDrawCall.Clipping.SoftClip;
            // Soft clip of 300 by 200 centred at the origin: the expected _ClipRange0 holds the
            // inverse half sizes, 1/150 and 1/100.
            panel.baseClipRegion = new Vector4(0f, 0f, 300f, 200f);
            var fx = new GameObject("Effect");
            fx.transform.parent = panelGo.transform;
            var renderer = fx.AddComponent<MeshRenderer>();
            renderer.sharedMaterial = new Material(Shader.Find("Particles/Additive"));
            var widget = fx.AddComponent<UIRenderer>();

            PlayerLoop.Tick(0.02f);
            PlayerLoop.Tick(0.02f);

            Assert.Equal(4, widget.drawCall.verts.size);
            Assert.Equal(100001f, widget.drawCall.verts[1].x);
            // The renderer is expected to take the panel's sortingOrder of 7.
            Assert.Equal(7, renderer.sortingOrder);
            Assert.Equal(widget.drawCall.renderQueue, renderer.sharedMaterial.renderQueue);
            Assert.Equal("Hidden/Particles/Additive 1", renderer.sharedMaterial.shader.name);
            Assert.Equal(new Vector4(0f, 0f, 1f / 150f, 1f / 100f), renderer.sharedMaterial.GetVector("_ClipRange0"));
            Object.DestroyImmediate(panelGo);
        }

        [Fact]
        public void WindowYawsWithItsPlaceOnScreenAndStraightensWhenOff()
        {
            var camGo = new GameObject("UICamera");
            var cam = camGo.AddComponent<Camera>();
            cam.orthographic = true;
            cam.orthographicSize = 1f;
            var window = new GameObject("Window");
            var yaw = window.AddComponent<WindowAutoYaw>();
            yaw.uiCamera = cam;
            // Half way to the right edge is viewport x 0.75: a yaw of (0.75 * 2 - 1) * 20 = 10.
            window.transform.position = new Vector3(0.5f * cam.orthographicSize * cam.aspect, 0f, 0f);

            PlayerLoop.Tick(0.02f);

            Assert.Equal(10f, window.transform.localRotation.eulerAngles.y, 3);
            window.SetActive(false);
            // Turning the window off restores the identity rotation right away, with no tick.
            Assert.Equal(Quaternion.identity, window.transform.localRotation);
            Object.DestroyImmediate(window);
            Object.DestroyImmediate(camGo);
        }

        [Fact]
        public void SpineLoaderPutsItsPortraitOnTheTextureAtStart()
        {
            var go = new GameObject("Portrait");
            var texture = go.AddComponent<UITexture>();
            var loader = go.AddComponent<SpineLoader>();
            // Private field, so it is written by reflection before the first tick.
            SetField(loader, "_resourcePath", "Texture/Hero/hero_portrait_7");

            // The child is only checked after four frames.
            for (int i = 0; i < 4; i++)
                PlayerLoop.Tick(0.02f);

            // The path names a prefab: its copy is placed on the texture, which shows no image of its own.
            Assert.Equal(1, go.transform.childCount);
            // StartsWith because Unity adds "(Clone)" to the names of instantiated copies.
            Assert.StartsWith("hero_portrait_7", go.transform.GetChild(0).name);
            Assert.Null(texture.mainTexture);
            Object.DestroyImmediate(go);
        }

        [Fact]
        public void StoryVideoPlaysOverItsFrameAndMovesOffScreenWhenCovered()
        {
            TestGame.Reset();
            // Creates an AudioManager only when none exists yet, so a second one is not added.
            if (Object.FindObjectOfType<AudioManager>() == null)
            {
                var audio = new GameObject("AudioManager");
                audio.AddComponent<AudioSource>();
                audio.AddComponent<AudioManager>();
            }
            PlayerData.inst.hostPlayer.SetUid(1001);
            // Sets the user's language to fr, which becomes the lang parameter of the URL.
            DBManager.inst.LoadDatas(Utils.Json2Object("{\"user\":{\"uid\":1001,\"language\":\"fr\"}}", true), 0);
            // Saves the asset addresses so the finally block can restore them.
            string[] assetsAddrs = NetApi.inst.AssetsAddrs;
            NetApi.inst.AssetsAddrs = new[] { "http://127.0.0.1:8080" };
            // player_version 3 becomes the "player/3" segment of the URL.
            UniWebviewAutoPlay.DecodeParameters(new System.Collections.Hashtable { { "player_version", "3" } });
            var dialog = UIManager.inst.OpenDlg("Probe/StoryVideoProbeDialog");
            var frame = new GameObject("Frame");
            frame.transform.parent = dialog.transform;
            var view = frame.AddComponent<UniWebviewAutoPlay>();
            // Private field holding the widget that frames the web view.
            SetField(view, "_widgeFrame", frame.AddComponent<UIWidget>());
            try
            {
                view.Check2Play("intro", false, false);
                PlayerLoop.Tick(0.02f);

                var web = frame.GetComponent<UniWebView>();
                Assert.Equal("http://127.0.0.1:8080/assets/story_video/player/3/index.html?name=intro&lang=fr", web.Url);
                Assert.True(web.Visible);
                Rect onScreen = web.Frame;

                UIManager.inst.OpenPopup("Probe/StoryVideoProbePopup");
                PlayerLoop.Tick(0.02f);

                // A covering popup moves the web view 10000 left and 10000 down from where it was
                // on screen.
                Assert.Equal(onScreen.x - 10000f, web.Frame.x);
                Assert.Equal(onScreen.y - 10000f, web.Frame.y);
            }
            finally
            {
                NetApi.inst.AssetsAddrs = assetsAddrs;
                UIManager.inst.CloseAllPopup();
                UIManager.inst.CloseDlg();
                // One tick after closing, so the closing UI does not carry into the next test.
                PlayerLoop.Tick(0.02f);
            }
        }

        /// <summary>
        /// Counts OnGenerateMesh calls so the test can see how many rebuilds happen.
        /// </summary>
        class CountingMesh : U2DWidgetMesh
        {
            public int generated;
            public override void OnGenerateMesh() { generated++; }
        }

        [Fact]
        public void WidgetMeshRebuildsOnceAFrameAfterChanges()
        {
            var go = new GameObject("Mesh");
            var mesh = go.AddComponent<CountingMesh>();

            mesh.width = 200f;
            mesh.color = Color.red;
            PlayerLoop.Tick(0.02f);
            mesh.width = 200f;
            PlayerLoop.Tick(0.02f);

            // Two changes in the first frame give one rebuild, and setting the same width again in
            // the next frame gives none: one in all.
            Assert.Equal(1, mesh.generated);
            // The rect is centred on the origin: x is -200/2 and y is -100/2.
            Assert.Equal(new Rect(-100f, -50f, 200f, 100f), mesh.rect);
            Object.DestroyImmediate(go);
        }
    }
}
