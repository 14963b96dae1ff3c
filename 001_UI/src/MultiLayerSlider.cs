/*
 * A slider drawn with several stacked foreground sprites, so that a value can span more than one
 * full bar. SetLayer turns on the sprites up to the given layer at full width, each drawn at a
 * greater depth, and hands one of them to the slider as its foreground.
 */
using UnityEngine;

public class MultiLayerSlider : MonoBehaviour 
{
    [SerializeField]
    protected UISlider _slider;

    [SerializeField]
    protected UISprite[] _foregrounds;

    [SerializeField]
    protected int _foregroundMaxWidth;

    public UISlider Slider
    {
        get
        {
            return _slider;
        }
    }

    public float Value
    {
        get
        {
            return _slider.value;
        }

        set
        {
            _slider.value = value;
        }
    }

    public int LayerCount
    {
        get
        {
            if(_foregrounds != null)
            {
                return _foregrounds.Length;
            }
            return 0;
        }
    }

    public virtual void SetLayer(int layer)
    {
        // The layers below the top one are drawn full, so the slider starts at 1 for the top
        // layer.
        Value = 1.0f;

        int feSize = LayerCount;
        // With 3 sprites and layer 4, targetLayer is 1 and count is 4. Sprite 0 is visited twice,
        // so it keeps the last depth it is given.
        int targetLayer = layer % feSize;
        int count = Mathf.Max(feSize, layer);

        if(targetLayer >= 0 && targetLayer < feSize)
        {
            UISprite end = _foregrounds[targetLayer];
            _slider.foregroundWidget = end;
        }

        for (int i = 0; i < count; ++i)
        {
            UISprite sprite = _foregrounds[i % feSize];
            sprite.width = _foregroundMaxWidth;
            // Depths start just above the background and rise with i, so later passes draw on top.
            sprite.depth = _slider.backgroundWidget.depth + i + 1;
            sprite.enabled = true;
            NGUITools.SetActive(sprite.gameObject, i <= layer);
        }
    }

    public virtual void SetLayer(int layer, float value)
    {
        // Value is set first for overrides that read it in SetLayer, and again after, since the
        // base SetLayer fills the top layer to 1.
        Value = value;
        SetLayer(layer);
        Value = value;
    }
}
