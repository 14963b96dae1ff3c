/*
 * Base popup for minimaps. It converts between tile coordinates and positions on the map texture,
 * and centres or zooms the scroll view on the current-position tag. OnShow fetches the map data
 * for the current game mode, and the kingdom size properties need that data, so subclasses call
 * base.OnShow before placing tags. A tap on the map becomes a tile, the tag moves there and an
 * animated centre and zoom runs. After that the map goes to the tile and the popup closes.
 */
using System;
using System.Collections;
using UnityEngine;
using UI;

public class BaseMiniMap : Popup
{
    [SerializeField] protected UITexture _TextureMap;
    [SerializeField] protected UIScrollView _ScrollView;
    [SerializeField] protected GameObject _TagCurrentPosition;
    [SerializeField] protected PitMiniMapMaskItem _TagPlayerCity;

    [SerializeField] private float _MoveAnimationTime = 0.6f;
    [SerializeField] private float _MoveAnimationScale = 1.5f;

    protected DynamicMapData _mapData;
    protected Coordinate CurrentKXY { get { return PVPSystem.Instance.Map.CurrentKXY; } }
    /// <summary>
    /// The current kingdom's tile at 0,0, which is the origin for both the tap conversion and the
    /// tag placement.
    /// </summary>
    protected Coordinate TopLeftWorldCoordianate { get { Coordinate coordinate = new Coordinate(CurrentKXY.K, 0, 0); return coordinate; } }
    /// <summary>
    /// This reads _mapData, so it works only after OnShow has set it.
    /// </summary>
    protected int KingdomWidth { get { return (int)_mapData.TilesPerKingdom.x; } }
    protected int KingdomHeight { get { return (int)_mapData.TilesPerKingdom.y; } }
    
    /// <summary>
    /// Stays true while the centring coroutine runs, and taps are ignored during that time.
    /// </summary>
    private bool _MovingToTargetPosition = false;

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);

        _mapData = MapUtils.GetMapData(GameEngine.Instance.CurrentGameMode);

        _TagCurrentPosition.gameObject.SetActive(false);
        _TagPlayerCity.gameObject.SetActive(false);
    }

    public override void OnHide(UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);
    }

    public void OnButtonWorldClicked()
    {
        UIManager.inst.ClosePopup(ID);
    }

    protected IEnumerator MoveCurrentPositionToTheCenter(float animationTime = 0.0f, float targetScale = 1.0f, Action callback = null)
    {
        _MovingToTargetPosition = true;

        Vector3 centerLocalPosition = Vector3.zero;
        // The scroll view position that puts the tag at the centre after scaling. A tag at (100,
        // -40) with scale 1.5 gives (-150, 60).
        Vector3 offset = centerLocalPosition - targetScale * _TagCurrentPosition.transform.localPosition;

        Bounds bounds = _ScrollView.bounds;

        // Clamped against the scaled content bounds minus half the panel size, which keeps the
        // panel from scrolling past the map.
        offset.x = Mathf.Clamp(offset.x, targetScale * bounds.min.x + targetScale * _ScrollView.panel.width / 2, targetScale * bounds.max.x - _ScrollView.panel.width / 2);
        offset.y = Mathf.Clamp(offset.y, targetScale * bounds.min.y + _ScrollView.panel.height / 2, targetScale * bounds.max.y - _ScrollView.panel.height / 2);

        // A time of zero still goes through the tweens. Only a negative time sets the position
        // directly, and it leaves the scale unchanged.
        if (animationTime >= 0)
        {
            Hashtable moveTweenParam = new Hashtable();
            moveTweenParam.Add("position", offset);
            moveTweenParam.Add("time", animationTime);
            moveTweenParam.Add("islocal", true);
            moveTweenParam.Add("easetype", iTween.EaseType.linear);
            iTween.MoveTo(_ScrollView.gameObject, moveTweenParam);

            Hashtable scaleTweenParam = new Hashtable();
            scaleTweenParam.Add("scale", targetScale * Vector3.one);
            scaleTweenParam.Add("time", animationTime);
            scaleTweenParam.Add("islocal", true);
            scaleTweenParam.Add("easetype", iTween.EaseType.linear);
            iTween.ScaleTo(_ScrollView.gameObject, scaleTweenParam);

            // Waiting for the tween time means the callback runs only after the view has arrived.
            yield return new WaitForSeconds(animationTime);
        }
        else
        {
            _ScrollView.transform.localPosition = offset;
        }

        D.Log($"<color=yellow>OFFSET {offset.x},{offset.y}</color>");

        _MovingToTargetPosition = false;

        if (callback != null)
            callback();
    }

    /// <summary>
    /// Inset from the texture edges. The tap conversion and the tag placement both use it, so a
    /// tile and its tag line up.
    /// </summary>
    private const float MARGIN = 50.0f;
    public void OnMapPressed()
    {
        // Added Guard to prevent player from moving while scaling is still in progress
        if (_MovingToTargetPosition)
        {
            return;
        }

        Camera camera = UIManager.inst.ui2DCamera;

        float mapWidthHalf = _TextureMap.width / 2 - MARGIN;
        float mapHeightHalf = _TextureMap.height / 2 - MARGIN;

        // The touch goes from screen space to world space through the UI camera, then into the map
        // texture's local space.
        Vector3 touchPosFinalWorld = camera.ScreenToWorldPoint(new Vector3(UICamera.currentTouch.pos.x, UICamera.currentTouch.pos.y));
        Vector3 touchPosFinalLocal = _TextureMap.transform.worldToLocalMatrix.MultiplyPoint(touchPosFinalWorld);

        // This is the lower-left corner of the inset area. Subtracting it measures the touch from
        // that corner.
        Vector3 mapCenter = new Vector3(-(mapWidthHalf), -(mapHeightHalf), 0);

        Vector3 touchPosInTexture = touchPosFinalLocal - mapCenter;

        // Dividing by the inset size maps the touch onto 0..1, and the clamp snaps taps in the
        // margin to the nearest edge.
        Vector2 touchPosInTextureNormalized = new Vector2(touchPosInTexture.x / (mapWidthHalf*2), touchPosInTexture.y / (mapHeightHalf*2));
        touchPosInTextureNormalized.x = Mathf.Clamp01(touchPosInTextureNormalized.x);
        touchPosInTextureNormalized.y = Mathf.Clamp01(touchPosInTextureNormalized.y);

        D.Log($"<color=green> touch position: {touchPosInTextureNormalized.x},{touchPosInTextureNormalized.y}</color>");

        Coordinate coordinate;
        Coordinate leftTopWoldCoordinate = TopLeftWorldCoordianate;
        coordinate.K = CurrentKXY.K;
        coordinate.X = leftTopWoldCoordinate.X + (long)(touchPosInTextureNormalized.x * KingdomWidth);
        // The Y value is flipped because texture Y grows upward and tile Y grows downward. For a
        // 400x200 kingdom, a normalised touch of (0.25, 0.8) gives tile (100, 40).
        coordinate.Y = leftTopWoldCoordinate.Y + (long)((1 - touchPosInTextureNormalized.y) * KingdomHeight);

        D.Log($"<color=green> clicked coordinate: {coordinate.K},{coordinate.X}, {coordinate.Y}</color>");

        // The tag is moved first so the coroutine centres on the tapped tile rather than the old
        // position.
        _TagCurrentPosition.transform.localPosition = ConvertCoordinateToTagPosition(coordinate);

        StartCoroutine(MoveCurrentPositionToTheCenter(_MoveAnimationTime, _MoveAnimationScale,
            delegate { 
                // Moving the map and closing the popup wait until the animation has finished.
                PVPSystem.Instance.Map.GotoLocation(coordinate, false);
                UIManager.inst.ClosePopup(ID);
            }));
    }

    /// <summary>
    /// The reverse of the tap conversion. The argument's kingdom is ignored, and X and Y are
    /// measured from 0,0. For a kingdom 400 tiles wide and a texture 600 wide, half the inset width
    /// is 250, so X = 100 gives px = 0.25 and a local x of -250 + 125 = -125.
    /// </summary>
    protected Vector3 ConvertCoordinateToTagPosition(Coordinate coordinate)
    {
        Coordinate worldTopLeftWorldCoordinate = TopLeftWorldCoordianate;
        worldTopLeftWorldCoordinate.X = worldTopLeftWorldCoordinate.Y = 0;

        float px = (float)(coordinate.X - worldTopLeftWorldCoordinate.X) / KingdomWidth;
        float py = 1.0f - ((float)(coordinate.Y - worldTopLeftWorldCoordinate.Y) / KingdomHeight);

        float mapWidthHalf = _TextureMap.width / 2 - MARGIN;
        float mapHeightHalf = _TextureMap.height / 2 - MARGIN;

        Vector3 result = new Vector3(-mapWidthHalf + (px * mapWidthHalf * 2), -mapHeightHalf + (py * mapHeightHalf * 2));

        return result;
    }
}
