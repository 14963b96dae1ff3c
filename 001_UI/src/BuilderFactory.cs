using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Puts a texture, loaded by its path through AssetManager, on a UI widget (a UITexture's
/// mainTexture or a UI2DSprite's sprite). Build loads on a later frame, HandyBuild at once; a
/// newer build of the same widget wins over an older one still loading. With needTempIcon the
/// widget shows tempIconPath (when given) until its texture is in. The widget keeps its own size
/// (useWidgetSetting) unless isUseTextureSize, which gives it the texture's size. Release takes
/// the texture off and unloads it.
/// </summary>
public class BuilderFactory
{
    private static BuilderFactory _instance;

    public static BuilderFactory Instance
    {
        get
        {
            if (_instance == null)
                _instance = new BuilderFactory();
            return _instance;
        }
    }

    private readonly Dictionary<UIWidget, string> _built = new Dictionary<UIWidget, string>();
    private readonly Dictionary<UIWidget, string> _pending = new Dictionary<UIWidget, string>();

    public void Build(UIWidget target, string path, Action<bool> callback = null, bool needTempIcon = true, bool useWidgetSetting = false, bool isUseTextureSize = false, string tempIconPath = "")
    {
        if (target == null)
            return;
        if (needTempIcon && !string.IsNullOrEmpty(tempIconPath))
            Apply(target, tempIconPath, AssetManager.Instance.HandyLoad(tempIconPath, typeof(Texture2D)), false);
        _pending[target] = path;
        AssetManager.Instance.LoadAsync(path, (asset, ok) =>
        {
            string wanted;
            if (target == null || !_pending.TryGetValue(target, out wanted) || wanted != path)
            {
                if (ok)
                    AssetManager.Instance.UnLoadAsset(path);
                return;
            }
            _pending.Remove(target);
            if (ok)
                Apply(target, path, asset, isUseTextureSize);
            if (callback != null)
                callback(ok);
        }, typeof(Texture2D));
    }

    public void HandyBuild(UIWidget target, string path, Action<bool> callback = null, bool needTempIcon = true, bool useWidgetSetting = false, string tempIconPath = "", bool isUseTextureSize = false)
    {
        if (target == null)
            return;
        _pending.Remove(target);
        UnityEngine.Object asset = AssetManager.Instance.HandyLoad(path, typeof(Texture2D));
        if (asset != null)
            Apply(target, path, asset, isUseTextureSize);
        else if (needTempIcon && !string.IsNullOrEmpty(tempIconPath))
            Apply(target, tempIconPath, AssetManager.Instance.HandyLoad(tempIconPath, typeof(Texture2D)), false);
        if (callback != null)
            callback(asset != null);
    }

    public void Release(UIWidget target)
    {
        if (target == null)
            return;
        _pending.Remove(target);
        SetTexture(target, null);
        string path;
        if (_built.TryGetValue(target, out path))
        {
            _built.Remove(target);
            AssetManager.Instance.UnLoadAsset(path);
        }
    }

    private void Apply(UIWidget target, string path, UnityEngine.Object asset, bool isUseTextureSize)
    {
        if (asset == null)
            return;
        string old;
        if (_built.TryGetValue(target, out old))
            AssetManager.Instance.UnLoadAsset(old);
        _built[target] = path;
        SetTexture(target, asset as Texture2D);
        if (isUseTextureSize)
            target.MakePixelPerfect();
    }

    private static void SetTexture(UIWidget target, Texture2D texture)
    {
        UITexture uiTexture = target as UITexture;
        if (uiTexture != null)
        {
            uiTexture.mainTexture = texture;
            return;
        }
        UI2DSprite sprite = target as UI2DSprite;
        if (sprite != null)
            sprite.sprite2D = texture == null ? null : Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
    }
}
