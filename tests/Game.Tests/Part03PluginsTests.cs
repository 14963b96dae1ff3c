using I2.Loc;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class Part03PluginsTests
    {
        [Fact]
        public void LanguagePickerSwitchesTheLanguageTheGameReads()
        {
            var source = LanguageSource.FromCsv("Key,en,fr\nid_uppercase_okay,OKAY,D'ACCORD\n");
            LocalizationManager.AddSource(source);
            string before = LocalizationManager.CurrentLanguage;
            try
            {
                LocalizationManager.CurrentLanguage = "en";
                var go = new GameObject("LanguagePicker");
                var list = go.AddComponent<UIPopupList>();
                go.AddComponent<LanguageSelection>();
                PlayerLoop.Tick(0.02f);

                Assert.Contains("fr", list.items);
                Assert.Equal("en", list.value);
                Assert.Equal("OKAY", Utils.XLAT("id_uppercase_okay"));

                list.value = "fr";

                Assert.Equal("D'ACCORD", Utils.XLAT("id_uppercase_okay"));
                Object.DestroyImmediate(go);
            }
            finally
            {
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
            Assert.Equal(Quaternion.identity, window.transform.localRotation);
            Object.DestroyImmediate(window);
            Object.DestroyImmediate(camGo);
        }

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

            Assert.Equal(1, mesh.generated);
            Assert.Equal(new Rect(-100f, -50f, 200f, 100f), mesh.rect);
            Object.DestroyImmediate(go);
        }
    }
}
