/*
 * Shows one polish property as a progress bar with a "value%/limit%" label and, right after a
 * polish that changed it, blinks an overlay bar to show the gain or loss. SetData stores the data
 * and calls UpdateUI, which first stops any running blink and destroys spawned effects, so a
 * reused row starts clean. For a gain the main bar shows the old value under a green overlay at
 * the new one; for a loss the main bar shows the new value under a red overlay at the old one.
 * AnimationCoroutine blinks the overlay, then moves the main bar to the new ratio and hides the
 * overlay.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Values are fractions of 1 shown as percentages; benefitLimit is the denominator of every bar
/// ratio.
/// </summary>
public class EquipmentPolishPropertyRenderData
{
    public PropertyDefinition benefitInfo;
    /// <summary>
    /// 洗练前数据
    /// </summary>
    public float origBenefitValue;
    /// <summary>
    /// 洗练后数据
    /// </summary>
    public float benefitValue;
    public float benefitLimit;

    /// <summary>
    /// Only when this is set, and the value changed, does UpdateUI run the blink.
    /// </summary>
    public bool afterPolish;
}

public class EquipmentPolishPropertyRender : TemplateBaseUI
{
    /// <summary>
    /// 属性进度条
    /// </summary>
    public UISlider _progressSlider;
    /// <summary>
    /// 属性名字
    /// </summary>
    public UILabel _propertyName;
    /// <summary>
    /// 属性进度
    /// </summary>
    public UILabel _propertyProgress;
    /// <summary>
    /// 拖拽块
    /// </summary>
    public Transform _thumb;
    /// <summary>
    /// 滑动条火焰动画条
    /// </summary>
    public UISlider _animationSlider;

    private const string VFX_COMPLETE_PATH = "Prefab/VFX/fx_EquipmentPolish_ben0";
    private const string VFX_UNCOMPLETE_PATH = "Prefab/VFX/fx_EquipmentPolish_ben";
    private const string VFX_GROW_UP = "Prefab/VFX/fx_ui_EquipmentPolish_Grid_up";
    private const string VFX_GROW_DOWN = "Prefab/VFX/fx_ui_EquipmentPolish_Grid_down";

    /// <summary>
    /// SetVFX creates an effect only while its field is null, so DeleteVFX must clear a field
    /// before that effect can be spawned again.
    /// </summary>
    private GameObject _completeVfx;
    private GameObject _unComplateVfx;
    private GameObject _growUpVfx;
    private GameObject _growDownVfx;

    /// <summary>
    /// Kept so a later UpdateUI can stop this blink before it hides the overlay and resets the bar
    /// halfway through the new refresh.
    /// </summary>
    private Coroutine _animationCoroutine;

    public EquipmentPolishPropertyRenderData RenderData { get { return Data as EquipmentPolishPropertyRenderData; } }

    public override void SetData(int index, object data)
    {
        base.SetData(index, data);

        UpdateUI();
    }
    #region Update UI
    void UpdateUI()
    {
        if (_animationCoroutine != null)
        {
            StopCoroutine(_animationCoroutine);
            _animationCoroutine = null;
        }
        // The overlay stays hidden unless the animated case below shows it.
        _animationSlider.gameObject.SetActive(false);

        _propertyName.text = RenderData.benefitInfo.Name;
        // Example: benefitValue 0.1234 and benefitLimit 0.5 give "12.34%/50%".
        _propertyProgress.text = string.Format("{0}%/{1}%", Math.Round(RenderData.benefitValue * 100, 2).ToString(), Math.Round(RenderData.benefitLimit * 100, 2).ToString());

        DeleteVFX();
        // Completion is judged from the new data's ratio, not the slider value left by the
        // previous data.
        if (RenderData.benefitValue / RenderData.benefitLimit >= 1)
        {
            SetVFX(ref _completeVfx, _progressSlider.transform, VFX_COMPLETE_PATH);
        }

        // The plain ratio; the animated block below may override it.
        _progressSlider.value = RenderData.benefitValue / RenderData.benefitLimit;

        // The 0.000001 tolerance keeps float noise between equal values from starting a blink;
        // nothing animates while the manager reports an equipment switch.
        if (EquipmentPolishManager.Instance.SwithEquipment == false
            && RenderData.afterPolish
            && Math.Abs(RenderData.benefitValue - RenderData.origBenefitValue) > 0.000001f)
        {
            _animationSlider.gameObject.SetActive(true);

            // Example: orig 0.2, new 0.3, limit 0.5 give main bar 0.4 and green overlay 0.6, so
            // the visible strip between them is the gain.
            if (RenderData.benefitValue > RenderData.origBenefitValue)
            {
                _progressSlider.value = RenderData.origBenefitValue / RenderData.benefitLimit;
                _animationSlider.foregroundWidget.color = ColorConstant.Green;
                _animationSlider.value = RenderData.benefitValue / RenderData.benefitLimit;
                SetVFX(ref _growUpVfx, _progressSlider.transform, VFX_GROW_UP);
            }
            // For a loss the red strip between main bar and overlay is the part that was lost.
            if (RenderData.benefitValue < RenderData.origBenefitValue)
            {
                _progressSlider.value = RenderData.benefitValue / RenderData.benefitLimit;
                _animationSlider.foregroundWidget.color = ColorConstant.Red;
                _animationSlider.value = RenderData.origBenefitValue / RenderData.benefitLimit;
                SetVFX(ref _growDownVfx, _progressSlider.transform, VFX_GROW_DOWN);
            }

            _animationCoroutine = StartCoroutine(AnimationCoroutine());
        }
    }
    #endregion

    #region Animation
    /// <summary>
    /// Three cycles of two 0.15 s waits, about 0.9 s in total.
    /// </summary>
    IEnumerator AnimationCoroutine()
    {
        int times = 3;
        float interval = 0.15f;

        for (int i = 0; i < times; i++)
        {
            // Fades the overlay to full alpha over one interval, then the next call fades it back
            // to zero.
            TweenAlpha.Begin(_animationSlider.foregroundWidget.gameObject, interval, 1f, 0f);
            yield return new WaitForSeconds(interval);
            TweenAlpha.Begin(_animationSlider.foregroundWidget.gameObject, interval, 0f, 0f);
            yield return new WaitForSeconds(interval);
        }

        // For a gain this replaces the old value shown during the blink with the new ratio.
        _progressSlider.value = RenderData.benefitValue / RenderData.benefitLimit;
        _animationSlider.gameObject.SetActive(false);
        _animationCoroutine = null;
    }
    #endregion

    #region VFX
    /// <summary>
    /// Loads the prefab, replaces the field with a clone parented at local origin and unit scale,
    /// and does nothing if the field is already set, so repeated calls never stack copies; a failed
    /// load leaves the field null.
    /// </summary>
    void SetVFX(ref GameObject obj, Transform parent, string vfxPath)
    {
        if (null == obj)
        {
            obj = AssetManager.Instance.HandyLoad(vfxPath, typeof(GameObject)) as GameObject;
            if (obj)
            {
                obj = GameObject.Instantiate(obj);
                obj.transform.parent = parent;
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localScale = Vector3.one;
                obj.SetActive(true);
            }
        }
    }
    /// <summary>
    /// Effects are destroyed while hidden; the next SetData spawns them again.
    /// </summary>
    void OnDisable()
    {
        DeleteVFX();
    }

    void DeleteVFX()
    {
        if (_completeVfx != null)
        {
            GameObject.Destroy(_completeVfx);
            _completeVfx = null;
        }
        if (_unComplateVfx != null)
        {
            GameObject.Destroy(_unComplateVfx);
            _unComplateVfx = null;
        }
        if (_growUpVfx != null)
        {
            GameObject.Destroy(_growUpVfx);
            _growUpVfx = null;
        }
        if (_growDownVfx != null)
        {
            GameObject.Destroy(_growDownVfx);
            _growDownVfx = null;
        }
    }
    #endregion

    /// <summary>
    /// Data is cleared together with the spawned effects.
    /// </summary>
    public override void ClearData()
    {
        base.ClearData();
        DeleteVFX();
    }
}
