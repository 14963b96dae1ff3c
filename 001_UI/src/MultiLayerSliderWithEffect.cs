/// <summary>
/// Adds an effect transform that rides on the current layer's sprite of a layered slider.
/// SetLayer(int) resets each foreground sprite it visits, stacks their depths just above the
/// background widget and shows sprites up to the given layer. It then reparents the effect under
/// the sprite picked by layer modulo LayerCount and stretches that sprite horizontally by Value.
/// SetLayer(int, float) detaches the slider's foreground widget before calling the base version.
/// </summary>
public class MultiLayerSliderWithEffect : MultiLayerSlider
{
    [UnityEngine.SerializeField]
    protected UnityEngine.Transform _transformEffect;

    public override void SetLayer(int layer)
    {
        int legacyCount = LayerCount;
        // The modulo picks the effect's sprite: with 3 sprites, layer 4 picks sprite 1.
        int legacyLayer = layer % legacyCount;

        // The loop wraps with i % legacyCount, so when layer exceeds the count a sprite is visited
        // more than once and its last visit decides whether it is shown.
        for (int i = 0; i < UnityEngine.Mathf.Max(legacyCount, layer); i++)
        {
            UISprite foreground = _foregrounds[i % legacyCount];
            foreground.width = _foregroundMaxWidth;
            foreground.depth = _slider.backgroundWidget.depth + i + 1;
            foreground.enabled = true;
            foreground.transform.localScale = UnityEngine.Vector3.one;

            NGUITools.SetActive(foreground.gameObject, i <= layer);
        }

        if (legacyLayer >= 0 && legacyLayer < legacyCount)
        {
            UISprite foreground = _foregrounds[legacyLayer];

            _transformEffect.parent = foreground.transform;
            foreground.transform.localScale = new UnityEngine.Vector3(Value, 1f, 1f);

            NGUITools.SetActive(_transformEffect.gameObject, true);
        }
    }

    public override void SetLayer(int layer, float value)
    {
        _slider.foregroundWidget = null;
        base.SetLayer(layer, value);
    }
}
