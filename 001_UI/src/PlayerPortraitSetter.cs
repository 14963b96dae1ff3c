/*
 * Shows a player portrait on the UITexture of the same object: first a placeholder, then the real
 * asset once an async load finishes. SetPortrait starts the load, and its completion callback only
 * queues the result. Update drains the queue and applies only results whose path matches the
 * latest request, so slower earlier loads are dropped. A loaded Texture is put on the widget,
 * while a loaded GameObject is copied in as a child portrait; in both cases the optional callback
 * receives the path.
 */
using System;
using System.Collections.Generic;
using DB;
using I2.Loc;
using UnityEngine;

public class PlayerPortraitSetter : MonoBehaviour
{
    /// <summary>
    /// One finished load, pairing the asset with the path it was requested for.
    /// </summary>
    public class LoadedPortraitData
    {
        public UnityEngine.Object LoadedPortrait;
        public string LoadedPortraitPath;
    }
    
    private UITexture _uiTexture;
    private GameObject _portrait;
    private string _requestPortraitPath = string.Empty;
    private Action<string> _onPortraitLoaded;
    private Queue<LoadedPortraitData> _allLoadedPortrait = new Queue<LoadedPortraitData>();

    private UITexture CachedUITexture
    {
        get
        {
            if (!_uiTexture)
            {
                _uiTexture = GetComponent<UITexture>();
            }

            return _uiTexture;
        }
    }

    /// <summary>
    /// A repeat of the current path returns early unless forceReload is set; in that case the
    /// previously stored callback stays in place.
    /// </summary>
    public void SetPortrait(string portraitPath, bool useWidgetSetting = false, bool forceReload = false, Action<string> onPortraitLoaded = null, bool needTempIcon = true)
    {
        if (!CachedUITexture)
            return;

        if (_requestPortraitPath == portraitPath && !forceReload)
            return;

        _onPortraitLoaded = onPortraitLoaded;

        if (_portrait)
        {
            Destroy(_portrait);
            _portrait = null;
        }

        // Shows the missing-portrait texture while the real asset loads.
        BuilderFactory.Instance.HandyBuild(CachedUITexture, "Texture/Hero/player_portrait_missing", null, needTempIcon, useWidgetSetting, string.Empty);
        _requestPortraitPath = portraitPath;
        AssetManager.Instance.LoadAsync(portraitPath, (obj, result) =>
            {
                if (result)
                {
                    // A failed load queues nothing, so the placeholder stays.
                    _allLoadedPortrait.Enqueue( new LoadedPortraitData(){ LoadedPortrait = obj, LoadedPortraitPath = portraitPath });
                }
            });
    }

    public void ResetPortraitLoadedCallback()
    {
        _onPortraitLoaded = null;
    }

    private void Update()
    {
        while (_allLoadedPortrait.Count > 0)
        {
            var loadedData = _allLoadedPortrait.Dequeue();
            // A path other than the latest request is a stale load and is discarded.
            if (CachedUITexture && loadedData.LoadedPortraitPath == _requestPortraitPath)
            {
                if (_portrait)
                {
                    Destroy(_portrait);
                    _portrait = null;
                }

                Texture texture = loadedData.LoadedPortrait as Texture;
                if (texture)
                {
                    CachedUITexture.keepAspectRatio = UIWidget.AspectRatioSource.Free;
                    // Resizes one side to keep the texture's aspect ratio. A 100-wide widget with
                    // a 200x300 texture gets ratio 0.5 and height 150. When the widths already
                    // match, the width is derived from the height instead.
                    if (texture.width != CachedUITexture.width)
                    {
                        float ratioImage = CachedUITexture.width * 1.0f / texture.width;
                        CachedUITexture.height = (int)(texture.height * ratioImage);
                    }
                    else
                    {
                        float ratioImage = CachedUITexture.height * 1.0f / texture.height;
                        CachedUITexture.width = (int)(texture.width * ratioImage);
                    }

                    CachedUITexture.mainTexture = texture;
                    
                    if (_onPortraitLoaded != null)
                    {
                        _onPortraitLoaded(loadedData.LoadedPortraitPath);
                    }
                }

                GameObject gameObject = loadedData.LoadedPortrait as GameObject;
                if (gameObject)
                {
                    CachedUITexture.mainTexture = null;
                    // Clears the texture so only the copied prefab shows. The copy is then scaled
                    // to the widget width, and its renderer is given the widget's depth.
                    _portrait = Utils.DuplicateGOB(gameObject, CachedUITexture.transform, true);
                    UIWidget widget = _portrait.GetComponent<UIWidget>();
                    if (widget)
                    {
                        float ratioImage = CachedUITexture.width * 1.0f / widget.width;
                        widget.transform.localScale = ratioImage * Vector3.one;
                    }

                    UIRenderer renderer = _portrait.GetComponentInChildren<UIRenderer>();
                    if (renderer)
                    {
                        renderer.depth = CachedUITexture.depth;
                    }

                    if (_onPortraitLoaded != null)
                    {
                        _onPortraitLoaded(loadedData.LoadedPortraitPath);
                    }
                }
            }
        }
    }
}
