/*
 * Shows a draggable placement marker for an alliance building on the PVP map and sends a placement
 * request once the player confirms. Setup stores the building config, moves the marker to the
 * target, pans the camera and spawns a preview of the building. The drag calls (StartDragging,
 * UpdateDragging, StopDragging) move the transform, and every frame UpdateBackgroundColor turns
 * the marker green or red and enables or disables the place button. It also refreshes
 * m_WorldLocation, which OnConfirmPressed and the server callback read back.
 */
using System.Collections;
using System.Collections.Generic;
using DB;
using I2.Loc;
using UI;
using UnityEngine;

public class AllianceTurretHighlight : MonoBehaviour
{
	public delegate void OnConfirmCallback(Coordinate target);

	public delegate void OnCancelCallback();

	private const float POSITION_TOLERANCE = 0.001f;

	/// <summary>
	/// Serves both as the screen-distance threshold for ignoring tiny drag steps and as the edge
	/// margin in IsWalkCross.
	/// </summary>
	private const float MOVEMENT_TOLERANCE = 0.001f;

	public SpriteRenderer Background;

	public BoxCollider2D Response;

	public UIButton PlaceFortress;

	public OnConfirmCallback OnConfirm;

	public OnCancelCallback OnCancel;

	/// <summary>
	/// Multiplier applied to each drag step while the marker touches the inset viewport edge, so
	/// the marker moves more slowly there as the camera follows it.
	/// </summary>
	public float WALK_CROSS_FACTOR = 0.5f;

	/// <summary>
	/// Insets in world units that GetViewport cuts from each side of the camera viewport before it
	/// checks whether the marker is visible.
	/// </summary>
	public float VIEWPORT_TOP = 1f;

	public float VIEWPORT_BOTTOM = 2.1f;

	public float VIEWPORT_LEFT = 1.5f;

	public float VIEWPORT_RIGHT = 1.5f;

	/// <summary>
	/// Refreshed every frame from the transform, so it always matches where the marker is drawn
	/// rather than where it was last placed.
	/// </summary>
	private WorldCoordinate m_WorldLocation;

	/// <summary>
	/// True only when the drag started on the marker's collider; otherwise UpdateDragging and
	/// StopDragging do nothing to the marker.
	/// </summary>
	private bool m_Dragging;

	private Vector3 m_LastCursorPosition;

	private Vector2 m_LastScreenPosition;

	private TileCamera m_TileCamera;

	private long m_BuildingConfigId;

	public void InitCamera(TileCamera tileCamera)
	{
		m_TileCamera = tileCamera;
	}

	/// <summary>
	/// InitCamera must run before this, because SetLocation pans through m_TileCamera.
	/// </summary>
	public void Setup(WorldCoordinate target, long internalID, bool keepTargetInCenter = false)
	{
		m_BuildingConfigId = internalID;
		SetLocation(target, keepTargetInCenter);
		GenerateBuilding();
	}

	private void SetLocation(WorldCoordinate target, bool keepTargetInCenter = false)
	{
		base.transform.localPosition = PVPMapData.MapData.ConvertWorldCoordinateToPixelPosition(target);
		base.transform.localRotation = Quaternion.identity;
		base.transform.localScale = Vector3.one;
		UpdateBackgroundColor();
		if (keepTargetInCenter)
		{
			AdjustCameraToTargetCenter();
		}
		else
		{
			AdjustCamera();
		}
	}

	/// <summary>
	/// The OnConfirm callback fires as soon as the confirmation popup opens, before the player
	/// accepts it and before any server request is sent.
	/// </summary>
	public void OnConfirmPressed()
	{
		Coordinate targetLocation = PVPMapData.MapData.ConvertWorldCoordinateToKXY(m_WorldLocation);
		PlaceFortressAt(targetLocation);
		if (OnConfirm != null)
		{
			OnConfirm(targetLocation);
		}
	}

	public void OnCancelButtonPressed()
	{
		if (OnCancel != null)
		{
			OnCancel();
		}
	}

	public bool IsCollide(WorldCoordinate location)
	{
		Vector3 vector = PVPMapData.MapData.ConvertWorldCoordinateToWorldPosition(location);
		return TeleportHighlight.Box2DOverlapPoint(Response, new Vector2(vector.x, vector.y));
	}

	/// <summary>
	/// Converts the touch point to a world coordinate and starts a drag only if that point lies
	/// inside the Response box.
	/// </summary>
	public void StartDragging(DragGesture gesture)
	{
		m_LastScreenPosition = gesture.Position;
		m_LastCursorPosition = m_TileCamera.GetWorldHitPoint(gesture.Position);
		WorldCoordinate location = PVPMapData.MapData.ConvertWorldPositionToWorldCoordinate(m_LastCursorPosition);
		m_Dragging = IsCollide(location);
	}

	public void UpdateDragging(DragGesture gesture)
	{
		if (!m_Dragging)
		{
			return;
		}
		Vector3 worldHitPoint = m_TileCamera.GetWorldHitPoint(gesture.Position);
		// Screen moves of 0.001 or less are skipped, and m_LastScreenPosition is not updated, so
		// the small movements build up until they pass the threshold.
		if (!(Vector3.Distance(m_LastScreenPosition, gesture.Position) <= MOVEMENT_TOLERANCE))
		{
			m_LastScreenPosition = gesture.Position;
			Vector3 vector = worldHitPoint - m_LastCursorPosition;
			m_LastCursorPosition = worldHitPoint;
			// With the default factor of 0.5, a 2-unit cursor move near the edge moves the marker
			// 1 unit.
			float d = ((!IsWalkCross) ? 1f : WALK_CROSS_FACTOR);
			base.transform.position += d * vector;
			// Clamping comes before recoloring so that the color and the button state reflect the
			// position the marker actually ends at.
			ClampPosition();
			UpdateBackgroundColor();
			AdjustCamera();
		}
	}

	/// <summary>
	/// Pans the camera by the amount the Response box sticks out past the inset viewport. Example:
	/// inset xMin 1.5 with box min.x 1.0 gives a pan of -0.5 in x. If the box is wider than the
	/// viewport, the max-side check runs last and its value wins.
	/// </summary>
	private void AdjustCamera()
	{
		Rect viewport = GetViewport();
		Rect rect = CalculateRange();
		Vector3 zero = Vector3.zero;
		float xMin = viewport.min.x;
		float xMax = viewport.max.x;
		float yMin = viewport.min.y;
		float yMax = viewport.max.y;
		if (rect.min.x < xMin)
		{
			zero.x = rect.min.x - xMin;
		}
		if (rect.max.x > xMax)
		{
			zero.x = rect.max.x - xMax;
		}
		if (rect.min.y < yMin)
		{
			zero.y = rect.min.y - yMin;
		}
		if (rect.max.y > yMax)
		{
			zero.y = rect.max.y - yMax;
		}
		m_TileCamera.Translate(zero);
	}

	private void AdjustCameraToTargetCenter()
	{
		Vector3 cameraPosition = m_TileCamera.transform.position;
		Vector3 targetPosition = Response.transform.position;
		Vector3 vector = targetPosition - cameraPosition;
		// Only x and y are moved, so the camera keeps its depth.
		vector.z = 0f;
		m_TileCamera.Translate(vector);
	}

	/// <summary>
	/// True when any edge of the Response box is within 0.001 of the inset viewport edge or beyond
	/// it.
	/// </summary>
	private bool IsWalkCross
	{
		get
		{
			Rect viewport = GetViewport();
			Rect rect = CalculateRange();
			float xMin = viewport.min.x;
			float xMax = viewport.max.x;
			float yMin = viewport.min.y;
			float yMax = viewport.max.y;
			return rect.min.x < xMin + MOVEMENT_TOLERANCE || rect.max.x > xMax - MOVEMENT_TOLERANCE || rect.min.y < yMin + MOVEMENT_TOLERANCE || rect.max.y > yMax - MOVEMENT_TOLERANCE;
		}
	}

	/// <summary>
	/// Example: a camera viewport running from 0 to 10 in x, with both side insets at 1.5, gives
	/// 1.5 to 8.5. Without a camera it returns an all-zero Rect.
	/// </summary>
	private Rect GetViewport()
	{
		Rect result = default(Rect);
		if (m_TileCamera != null)
		{
			Rect viewport = m_TileCamera.GetViewport();
			float x = viewport.min.x + VIEWPORT_LEFT;
			float x2 = viewport.max.x - VIEWPORT_RIGHT;
			float y = viewport.min.y + VIEWPORT_BOTTOM;
			float y2 = viewport.max.y - VIEWPORT_TOP;
			result.min = new Vector2(x, y);
			result.max = new Vector2(x2, y2);
		}
		return result;
	}

	/// <summary>
	/// Snaps the marker to the world coordinate under its current position and pans the camera
	/// again.
	/// </summary>
	public void StopDragging()
	{
		if (m_Dragging)
		{
			WorldCoordinate target = PVPMapData.MapData.ConvertWorldPositionToWorldCoordinate(base.transform.position);
			SetLocation(target);
		}
		m_Dragging = false;
	}

	private void Update()
	{
		UpdateBackgroundColor();
	}

	/// <summary>
	/// A tile can be used only if it exists, has nonzero X and Y, and is Terrain or None.
	/// </summary>
	private static bool CanPlaceAt(Coordinate location)
	{
		TileData referenceAt = PVPMapData.MapData.GetReferenceAt(location);
		if (referenceAt != null && location.X != 0 && location.Y != 0)
		{
			return referenceAt.TileType == TileType.Terrain || referenceAt.TileType == TileType.None;
		}
		return false;
	}

	private void UpdateBackgroundColor()
	{
		m_WorldLocation = PVPMapData.MapData.ConvertPixelPositionToWorldCoordinate(base.transform.localPosition);
		Coordinate location = PVPMapData.MapData.ConvertWorldCoordinateToKXY(m_WorldLocation);
		// Placement also requires the tile to lie inside one of the player's alliance zone
		// borders.
		bool canPlace = CanPlaceAt(location) && Contains(location);
		Background.material.SetColor("_Color", canPlace ? Color.green : Color.red);
		PlaceFortress.isEnabled = canPlace;
	}

	/// <summary>
	/// Returns false when the alliance has no zone borders.
	/// </summary>
	private bool Contains(Coordinate p2)
	{
		List<DB.ZoneBorderData> zoneBordersByAllianceID = DBManager.inst.DB_ZoneBorder.GetZoneBordersByAllianceID(PlayerData.inst.allianceId);
		for (int i = 0; i < zoneBordersByAllianceID.Count; i++)
		{
			DB.ZoneBorderData zoneBorderData = zoneBordersByAllianceID[i];
			if (zoneBorderData.Contains(p2))
			{
				return true;
			}
		}
		return false;
	}

	private Rect CalculateRange()
	{
		return new Rect
		{
			min = Response.bounds.min,
			max = Response.bounds.max
		};
	}

	/// <summary>
	/// Keeps only the kingdom K from the player's city location and builds a rectangle from the
	/// world positions of tiles (1,1) and (1279,2559). The far corner supplies yMin, so it must lie
	/// lower in world y than tile (1,1).
	/// </summary>
	private Rect GetConstraint()
	{
		float scale = 1f / 100f;
		if ((bool)GameEngine.Instance)
		{
			scale = GameEngine.Instance.tileMapScale;
		}
		Coordinate location = PlayerData.inst.CityData.Location;
		location.X = 1L;
		location.Y = 1L;
		Vector3 nearCorner = PVPMapData.MapData.ConvertTileKXYToWorldPosition(location);
		location.X = 1279L;
		location.Y = 2559L;
		Vector3 farCorner = PVPMapData.MapData.ConvertTileKXYToWorldPosition(location);
		return new Rect
		{
			xMin = nearCorner.x,
			xMax = farCorner.x,
			yMin = farCorner.y,
			yMax = nearCorner.y
		};
	}

	/// <summary>
	/// Only x and y are clamped; z is left as it is.
	/// </summary>
	private void ClampPosition()
	{
		Rect constraint = GetConstraint();
		Vector3 position = base.transform.position;
		position.x = Mathf.Clamp(position.x, constraint.min.x, constraint.max.x);
		position.y = Mathf.Clamp(position.y, constraint.min.y, constraint.max.y);
		base.transform.position = position;
	}

	private void PlaceFortressAt(Coordinate targetLocation)
	{
		AllianceBuildingStaticInfo allianceBuildingStaticInfo = ConfigManager.inst.DB_AllianceBuildings.Get(m_BuildingConfigId);
		if (allianceBuildingStaticInfo == null)
		{
			return;
		}
		string text = ScriptLocalization.Get(allianceBuildingStaticInfo.BuildName);
		string content = string.Format(ScriptLocalization.Get("alliance_buildings_confirm_placement_description"), text);
		MessageBoxWith1Button.Parameter parameter = new MessageBoxWith1Button.Parameter();
		parameter.Title = ScriptLocalization.Get("id_uppercase_confirm");
		parameter.Content = content;
		parameter.Okay = ScriptLocalization.Get("id_uppercase_confirm");
		// The request goes out only when the player presses Okay in the popup, and it sends
		// kingdom, x, y and the building config id.
		parameter.OkayCallback = delegate
		{
			Hashtable hashtable = new Hashtable();
			hashtable["k"] = targetLocation.K;
			hashtable["x"] = targetLocation.X;
			hashtable["y"] = targetLocation.Y;
			hashtable["config_id"] = m_BuildingConfigId;
			MessageHub.inst.GetPortByAction("Map:placeAllianceFortress").SendRequest(hashtable, OnTeleportCallback, true);
		};
		UIManager.inst.OpenPopup("MessageBoxWith1Button", parameter);
	}

	/// <summary>
	/// On a response that carries the one error code checked below, the block around the marker's
	/// current tile is reloaded. Other errors, and responses that are not a Hashtable, are ignored.
	/// </summary>
	private void OnTeleportCallback(bool ret, object orgData)
	{
		Hashtable hashtable = orgData as Hashtable;
		if (hashtable == null)
		{
			return;
		}
		if (hashtable.ContainsKey("errno"))
		{
			int result = 0;
			// If parsing fails, result stays 0, so no refresh happens.
			int.TryParse(hashtable["errno"].ToString(), out result);
			if (result == 1400040)
			{
				Coordinate targetTile = PVPMapData.MapData.ConvertWorldCoordinateToKXY(m_WorldLocation);
				Utils.RefreshBlock(targetTile);
			}
		}
	}

	private void GenerateBuilding()
	{
		// The preview is spawned under the map's Fortress object and then moved under this marker,
		// at zero local offset, so it follows the drag.
		GameObject gameObject = PrefabManagerEx.Instance.Spawn(MapUtils.GetAllianceBuildingPrefab(1), PVPSystem.Instance.Map.Fortress);
		if ((bool)gameObject)
		{
			gameObject.transform.parent = base.transform;
			gameObject.transform.localPosition = Vector3.zero;
			gameObject.transform.localRotation = Quaternion.identity;
			gameObject.transform.localScale = Vector3.one;
			AllianceFortressController component = gameObject.GetComponent<AllianceFortressController>();
			component.Reset();
			List<SpriteRenderer> list = new List<SpriteRenderer>();
			gameObject.GetComponentsInChildren(true, list);
			int count = list.Count;
			for (int i = 0; i < count; i++)
			{
				// Shifting every sprite by 200 and moving them to the HUD layer draws the preview
				// above the map's other sprites.
				list[i].sortingOrder += 200;
				list[i].sortingLayerName = "HUD";
			}
			int layer = LayerMask.NameToLayer("TeleportUI");
			NGUITools.SetLayer(gameObject, layer);
		}
	}
}
