/*
 * Drives a Unity Renderer, such as a particle system, from inside the NGUI widget tree so that it
 * sorts and clips with its panels. The widget emits a tiny off-screen quad as geometry, and each
 * LateUpdate copies the sorting layer, order and render queue of that quad's draw call onto the
 * real renderer and its material. When any panel clips, the material's shader is switched to a
 * "Hidden/... N" variant for N nested clips, and the clip rectangles of the panel and its
 * ancestors are written into shader properties. The property IDs are cached as statics by the
 * first Awake.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.Assertions;


[ExecuteInEditMode, RequireComponent(typeof(Renderer))]
public class UIRenderer : UIWidget
{
    /// <summary>
    /// When false in play mode, the renderer's own material copy is edited, leaving the shared
    /// asset untouched.
    /// </summary>
    [SerializeField]
    public bool _useSharedMaterial = false;
    Renderer _renderer;
    Material _material;
    bool _dirty = false;

    /// <summary>
    /// Set by the first Awake, so the static property-ID arrays are filled once for all instances.
    /// </summary>
    static bool _paramInited = false;

    static int[] _clipRange = null;
    static int[] _clipArgs = null;
    static int _worldToPanel = 0;
    static int _tintColor = 0;

    Renderer CachedRenderer
    {
        get
        {
            if (!_renderer) _renderer = GetComponent<Renderer>();
            return _renderer;
        }
    }

    /// <summary>
    /// Renderer.material gives this renderer its own copy in play mode, so shader swaps and clip
    /// values do not leak to other users. In edit mode, or with _useSharedMaterial, the shared
    /// asset itself is changed.
    /// </summary>
    Material CachedMaterial
    {
        get
        {
            if (CachedRenderer && !_material)
            {
                if (Application.isPlaying && !_useSharedMaterial)
                    _material = CachedRenderer.material;
                else
                    _material = CachedRenderer.sharedMaterial;
            }
            return _material;
        }
    }

#region  详情面板 SortingOrder  预览
    /// <summary>
    /// Last values applied to the renderer. They start at int.MaxValue so the first LateUpdate
    /// differs from the draw call and applies them.
    /// </summary>
    int _sortingOrder = int.MaxValue;
    int _renderQueue = int.MaxValue;
    int _clipCount = int.MaxValue;
    string _sortingLayerName = string.Empty;
    #endregion

    #region  Mono
    /// <summary>
    /// Work happens only once the widget has a draw call and a panel. Any difference from the
    /// cached values marks the state dirty, and dirty state reapplies sorting, render queue, shader
    /// and clip parameters.
    /// </summary>
    void LateUpdate()
    {
        if (_renderer && drawCall && panel)
        {
            if (_sortingLayerName != drawCall.sortingLayerName ||
                _sortingOrder != drawCall.sortingOrder ||
                _renderQueue != drawCall.renderQueue ||
                _clipCount != panel.clipCount)
            {
                _dirty = true;
            }

            if (transform.hasChanged)
            {
                transform.hasChanged = false;
                _dirty = true;
            }

            // The renderer's material was replaced from outside, so the cache is dropped and
            // rebuilt from the new one.
            if (CachedMaterial != _renderer.sharedMaterial)
            {
                _material = null;
                _dirty = true;
            }

            // With two or more nested clips, parameters are rewritten every frame, because
            // movement of an ancestor panel does not set this transform's hasChanged flag.
            if (_clipCount >= 2)
            {
                _dirty = true;
            }

            if (_dirty)
            {
                _dirty = false;

                _sortingLayerName = drawCall.sortingLayerName;
                _sortingOrder = drawCall.sortingOrder;
                _renderQueue = drawCall.renderQueue;
                _clipCount = panel.clipCount;

                UpdateMaterial();

                if (_renderer)
                {
                    _renderer.sortingLayerName = _sortingLayerName;
                    _renderer.sortingOrder = _sortingOrder;
                    if (CachedMaterial)
                    {
                        CachedMaterial.renderQueue = _renderQueue;
                    }
                }
            }
        }

    }
    #endregion

    #region  尺寸 贴图  shader   颜色 材质 低层 填充
    /// <summary>
    /// Material, texture and shader always follow the renderer. Assigning any of them throws, since
    /// the widget never owns them.
    /// </summary>
    public override Material material
    {
        get { return CachedMaterial; }
        set { throw new System.NotImplementedException(this.GetType() + " has no material setter"); }
    }

    public override Texture mainTexture
    {
        get
        {
            if (CachedMaterial)
            {
                return CachedMaterial.mainTexture;
            }
            else
            {
                return null;
            }
        }
        set { throw new System.NotImplementedException(this.GetType() + " has no mainTexture setter"); }
    }

    public override Shader shader
    {
        get
        {
            if (CachedMaterial)
            {
                return CachedMaterial.shader;
            }
            else
            {
                return null;
            }
        }
        set { throw new System.NotImplementedException(this.GetType() + " has no shader setter"); }
    }

    public override int minWidth { get { return -1; } }
    public override int minHeight { get { return -1; } }
    public override bool isVisible { get { return true; } }

    /// <summary>
    /// Four white vertices form a 2x2 quad centred at (100000, 100000, 100000). This gives the
    /// widget geometry, and so a draw call whose sorting values LateUpdate copies, while the quad
    /// itself is placed far away.
    /// </summary>
    public override void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
    {
        Vector3 center = new Vector3(100000.0f, 100000.0f, 100000.0f);
        float scale = 1.0f;
        verts.Add(center + new Vector3(-scale, scale, 0.0f));
        verts.Add(center + new Vector3(scale, scale, 0.0f));
        verts.Add(center + new Vector3(scale, -scale, 0.0f));
        verts.Add(center + new Vector3(-scale, -scale, 0.0f));

        uvs.Add(new Vector2(0.0f, 1.0f));
        uvs.Add(new Vector2(1.0f, 1.0f));
        uvs.Add(new Vector2(1.0f, 0.0f));
        uvs.Add(new Vector2(0.0f, 0.0f));

        cols.Add(Color.white);
        cols.Add(Color.white);
        cols.Add(Color.white);
        cols.Add(Color.white);
    }
    #endregion

    #region UMP Shader适配
    /// <summary>
    /// Returns the base shader name even after a swap, for example "Hidden/Particles/Alpha Blended
    /// 3" maps back to "Particles/Alpha Blended". An unlisted shader returns its own name, and an
    /// absent material returns an empty string.
    /// </summary>
    public string OriginShaderName
    {
        get
        {
            string originShaderName = string.Empty;
            if (CachedMaterial && string.IsNullOrEmpty(originShaderName))
            {
                originShaderName = CachedMaterial.shader.name;
                string name = string.Empty;
                if (AllOriginalShader.TryGetValue(originShaderName, out name))
                {
                    originShaderName = name;
                }
            }
            return originShaderName;
        }
    }

    /// <summary>
    /// Each base shader lists its variants for one, two and three clips, in that order.
    /// </summary>
    static Dictionary<string, List<string>> _allClipShader = new Dictionary<string, List<string>>()
    {
        {"Particles/Additive",new List<string>{"Hidden/Particles/Additive 1","Hidden/Particles/Additive 2","Hidden/Particles/Additive 3"}},
        {"Particles/Alpha Blended",new List<string>{"Hidden/Particles/Alpha Blended 1","Hidden/Particles/Alpha Blended 2","Hidden/Particles/Alpha Blended 3"}},
        { "QuadaNo/FX/UVAnimMask",new List<string>{"Hidden/QuadaNo/FX/UVAnimMask 1","Hidden/QuadaNo/FX/UVAnimMask 2","Hidden/QuadaNo/FX/UVAnimMask 3"} }
    };

    static Dictionary<string, string> _allOrigianlShader = null;
    /// <summary>
    /// Reverse of _allClipShader, built on first access, mapping each variant name to its base
    /// name.
    /// </summary>
    public static Dictionary<string, string> AllOriginalShader
    {
        get
        {
            if (_allOrigianlShader == null)
            {
                _allOrigianlShader = new Dictionary<string, string>();
                var pair = _allClipShader.GetEnumerator();
                while (pair.MoveNext())
                {
                    foreach (var clip in pair.Current.Value)
                    {
                        _allOrigianlShader.Add(clip, pair.Current.Key);
                    }
                }

            }
            return _allOrigianlShader;
        }
    }

    /// <summary>
    /// Example: "Particles/Additive" with 2 clips gives "Hidden/Particles/Additive 2". A clip count
    /// of 0, more than 3 clips, or an unlisted shader all keep the original name.
    /// </summary>
    string GetClipShaderName(string originalShaderName, int clipCount)
    {
        if (clipCount <= 0)
            return originalShaderName;
        if (_allClipShader.ContainsKey(originalShaderName))
        {
            List<string> clipNames = _allClipShader[originalShaderName];
            if (clipCount <= clipNames.Count)
            {
                return clipNames[clipCount - 1];
            }
        }
        return originalShaderName;
    }

    void UpdateMaterial()
    {
        if (CachedMaterial)
        {
            int newClipCount = panel.clipCount;
            string newClipShaderName = GetClipShaderName(OriginShaderName, newClipCount);

            // If Shader.Find returns nothing, the shader stays as it is, and the name check below
            // then skips writing the clip parameters.
            if (newClipShaderName != CachedMaterial.shader.name)
            {
                Shader newShader = Shader.Find(newClipShaderName);
                if (newShader)
                {
                    CachedMaterial.shader = newShader;
                }
            }

            if (newClipCount > 0 && newClipShaderName == CachedMaterial.shader.name)
            {
                UIPanel current = panel;
                int index = 0;
                // Walks up from this widget's panel through parentPanel. Each panel that clips
                // takes the next slot, until newClipCount slots are filled or the root is reached.
                while (current != null && index < newClipCount)
                {
                    if (current.hasClipping)
                    {
                        float soft = 0;
                        Vector4 clipRange = current.drawCallClipRange;

                        if (current != panel)
                        {
                            // An ancestor's clip rectangle is moved into this panel's frame by
                            // subtracting this panel's position in the ancestor's local space. The
                            // Z rotation difference becomes the clip angle.
                            Vector3 pos = current.cachedTransform.InverseTransformPoint(panel.cachedTransform.position);

                            clipRange.x -= pos.x;
                            clipRange.y -= pos.y;

                            Vector3 parentEuler = panel.cachedTransform.rotation.eulerAngles;
                            Vector3 currentEuler = current.cachedTransform.rotation.eulerAngles;
                            Vector3 rel = currentEuler - parentEuler;
                            rel.x = NGUIMath.WrapAngle(rel.x);
                            rel.y = NGUIMath.WrapAngle(rel.y);
                            rel.z = NGUIMath.WrapAngle(rel.z);

                            if (Mathf.Abs(rel.x) > 0.001f || Mathf.Abs(rel.y) > 0.001f)
                            {
                                Debug.LogWarning("Panel can only be clipped properly if X and Y rotation is left at 0", panel);
                            }

                            soft = rel.z;
                        }

                        SetClipping(index, clipRange, current.clipSoftness, soft);

                        index++;
                        
                    }
                    current = current.parentPanel;
                }
            }

        }
    }

    /// <summary>
    /// The range vector maps a position to (x - cr.x) / cr.z and (y - cr.y) / cr.w. For example, cr
    /// = (10, 20, 200, 100) gives (-0.05, -0.2, 0.005, 0.01). Softness (4, 0) gives soft2 = (50,
    /// 1000), and 1000 stands in for an edge with no softness.
    /// </summary>
    void SetClipping(int index, Vector4 cr, Vector2 soft, float angle)
    {
        // Negated and converted to radians, so the shader receives the sine and cosine of the
        // reverse rotation.
        angle *= -Mathf.Deg2Rad;
        Vector2 soft2 = new Vector2(1000f, 1000f);

        if (soft.x > 0.0f) soft2.x = cr.z / soft.x;
        if (soft.y > 0.0f) soft2.y = cr.w / soft.y;
        // Indices past the cached ID arrays are silently skipped. Every slot writes the same
        // world-to-panel matrix of this widget's own panel.
        if (index < _clipRange.Length)
        {
            CachedMaterial.SetVector(_clipRange[index], new Vector4(-cr.x / cr.z, -cr.y / cr.w, 1.0f / cr.z, 1.0f / cr.w));
            CachedMaterial.SetVector(_clipArgs[index], new Vector4(soft2.x, soft2.y, Mathf.Sin(angle), Mathf.Cos(angle)));
            Matrix4x4 panelMatrix = panel.worldToLocal;
            CachedMaterial.SetMatrix(_worldToPanel, panelMatrix);
        }
    }
    #endregion

    protected override void Awake()
    {
        base.Awake();
        if (!_paramInited)
        {
            _clipRange = new int[]{
                Shader.PropertyToID("_ClipRange0"),
                Shader.PropertyToID("_ClipRange1"),
                Shader.PropertyToID("_ClipRange2"),
                Shader.PropertyToID("_ClipRange4")
            };
            _clipArgs = new int[]{
                Shader.PropertyToID("_ClipArgs0"),
                Shader.PropertyToID("_ClipArgs1"),
                Shader.PropertyToID("_ClipArgs2"),
                Shader.PropertyToID("_ClipArgs3")
            };
            _worldToPanel = Shader.PropertyToID("_worldToPanel");
            _tintColor = Shader.PropertyToID("_TintColor");
            _paramInited = true;
        }
    }
}
