/*
 * Shows a draggable diamond of grid cells on the PVP map that marks where a temple spell will
 * land, and sends the cast request. Setup stores the skill, places the marker and builds
 * targetArea×targetArea grid objects once. While the marker moves, UpdateGrids recomputes the
 * covered tiles only when the world coordinate changes or a kingdom block loads, and tags each
 * tile as castable or not. OnConfirmPressed rebuilds that selection, checks the kingdom and that
 * at least one tile is valid, sends the castable tiles to the server and calls OnConfirm at once.
 */
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using UI;
using UnityEngine;

public class SpellRangeHighlight : MonoBehaviour
{
	public delegate void OnConfirmCallback(Coordinate target);

	public delegate void OnCancelCallback();

	private const float POSITION_TOLERANCE = 0.001f;

	private const float MOVEMENT_TOLERANCE = 0.001f;

	/// <summary>
	/// Side length, in local units, of one cell of the Response box. The box is scaled by
	/// targetArea.
	/// </summary>
	private const float RESPONSE_CELL_SIZE = 214f;

	private const float HALF_TILE_WIDTH = 150f;

	private const float HALF_TILE_HEIGHT = 75f;

	public GameObject GridPrefab;

	public Transform GridRoot;

	public BoxCollider2D Response;

	public UIButton CastSpell;

	public OnConfirmCallback OnConfirm;

	public OnCancelCallback OnCancel;

	public float WALK_CROSS_FACTOR = 0.5f;

	public float VIEWPORT_TOP = 1f;

	public float VIEWPORT_BOTTOM = 1f;

	public float VIEWPORT_LEFT = 1f;

	public float VIEWPORT_RIGHT = 1f;

	/// <summary>
	/// Set when a kingdom block loads, because tiles fetched earlier may have been null or out of
	/// date.
	/// </summary>
	protected bool m_selectTilesDirty = true;

	protected string m_errorString = string.Empty;

	private WorldCoordinate m_WorldLocation;

	private bool m_Dragging;

	private Vector3 m_LastCursorPosition;

	private Vector2 m_LastScreenPosition;

	private TileCamera m_TileCamera;

	private TempleSkillInfo m_TempleSkillInfo;

	/// <summary>
	/// Holds only non-null, unique tiles. Each one keeps a SpellAbleState that ClearSelectedTiles
	/// resets before the next recompute.
	/// </summary>
	protected List<TileData> m_allSelectedTiles = new List<TileData>();

	protected WorldCoordinate m_PreWorldPosition;

	/// <summary>
	/// Subscribes in OnEnable and unsubscribes in OnDisable, so a disabled marker gets no block
	/// events.
	/// </summary>
	protected void OnEnable()
	{
		PVPMapData.MapData.OnEnterKingdomBlock += onEnterKindomBlock;
	}

	protected void OnDisable()
	{
		PVPMapData.MapData.OnEnterKingdomBlock -= onEnterKindomBlock;
	}

	protected void onEnterKindomBlock()
	{
		m_selectTilesDirty = true;
	}

	/// <summary>
	/// True if at least one selected tile is castable.
	/// </summary>
	protected bool HaveValidTiles
	{
		get
		{
			foreach (TileData allSelectedTile in m_allSelectedTiles)
			{
				if (allSelectedTile != null && allSelectedTile.CurrentSpellAbleState == TileData.SpellAbleState.SpellAbleTrue)
				{
					return true;
				}
			}
			return false;
		}
	}

	public void ClearSelectedTiles()
	{
		foreach (TileData allSelectedTile in m_allSelectedTiles)
		{
			allSelectedTile.CurrentSpellAbleState = TileData.SpellAbleState.SpellAbleNone;
		}
		m_allSelectedTiles.Clear();
	}

	/// <summary>
	/// Walks a diamond of targetArea×targetArea tiles. Example: with targetArea 3 and a target at
	/// (X,Y), yOffset is 2. The first row is (X,Y-2), (X+1,Y-1), (X+2,Y), and each following row
	/// starts one lower in x and one higher in y, giving 9 tiles centred on (X,Y). Missing tiles
	/// are skipped, and each tile found is tagged by Utils.CanSpellToTargetTile, which may write a
	/// reason into m_errorString.
	/// </summary>
	protected void UpdateSelectedTiles()
	{
		ClearSelectedTiles();
		Coordinate targetLocation = PVPMapData.MapData.ConvertWorldCoordinateToKXY(m_WorldLocation);
		int targetArea = m_TempleSkillInfo.TargetArea;
		int yOffset = targetArea / 2 + 1;
		int startX = (int)targetLocation.X;
		int y = (int)targetLocation.Y - yOffset;
		for (int x = startX; x > startX - targetArea; x--)
		{
			for (int i = 0; i < targetArea; i++)
			{
				TileData referenceAt = PVPMapData.MapData.GetReferenceAt(targetLocation.K, x + i, y + i);
				if (referenceAt != null && !m_allSelectedTiles.Contains(referenceAt))
				{
					bool data = Utils.CanSpellToTargetTile(m_TempleSkillInfo, referenceAt, ref m_errorString);
					referenceAt.CurrentSpellAbleState = (data ? TileData.SpellAbleState.SpellAbleTrue : TileData.SpellAbleState.SpellAbleFalse);
					m_allSelectedTiles.Add(referenceAt);
				}
			}
			y++;
		}
	}

	public void InitCamera(TileCamera tileCamera)
	{
		m_TileCamera = tileCamera;
	}

	public void Setup(WorldCoordinate target, TempleSkillInfo skillInfo)
	{
		m_TempleSkillInfo = skillInfo;
		SetLocation(target);
		GenerateGrids();
	}

	/// <summary>
	/// Each call instantiates a new set of cells under GridRoot, which only Setup does here. Cell
	/// (i,j) sits at i steps of (+150,+75) and j steps of (-150,+75) from a start shifted down by
	/// halfArea*150. Border cells get corner or edge styles for the diamond outline. Example: with
	/// targetArea 3, the start y is -150 and the centre cell (1,1) lands at (0,0).
	/// </summary>
	private void GenerateGrids()
	{
		int targetArea = m_TempleSkillInfo.TargetArea;
		int halfArea = targetArea / 2;
		float responseSize = targetArea * RESPONSE_CELL_SIZE;
		Response.size = new Vector2(responseSize, responseSize);
		Vector2 zero = Vector2.zero;
		zero.y -= (halfArea * 2) * HALF_TILE_HEIGHT;
		for (int i = 0; i < targetArea; i++)
		{
			for (int j = 0; j < targetArea; j++)
			{
				SpellGrid.Position position = SpellGrid.Position.Inner;
				if (i == 0 && j == 0)
				{
					position = SpellGrid.Position.BottomCorner;
				}
				else if (i == targetArea - 1 && j == targetArea - 1)
				{
					position = SpellGrid.Position.TopCorner;
				}
				else if (i == 0 && j == targetArea - 1)
				{
					position = SpellGrid.Position.LeftCorner;
				}
				else if (i == targetArea - 1 && j == 0)
				{
					position = SpellGrid.Position.RightCorner;
				}
				else if (i == 0)
				{
					position = SpellGrid.Position.BottomLeft;
				}
				else if (j == 0)
				{
					position = SpellGrid.Position.BottomRight;
				}
				else if (i == targetArea - 1)
				{
					position = SpellGrid.Position.TopRight;
				}
				else if (j == targetArea - 1)
				{
					position = SpellGrid.Position.TopLeft;
				}
				Vector2 vector = zero;
				vector.x -= j * HALF_TILE_WIDTH;
				vector.y += j * HALF_TILE_HEIGHT;
				GameObject gameObject = Object.Instantiate(GridPrefab);
				gameObject.SetActive(true);
				gameObject.transform.parent = GridRoot;
				gameObject.transform.localPosition = new Vector3(vector.x, vector.y, 1f);
				gameObject.transform.localScale = Vector3.one;
				SpellGrid component = gameObject.GetComponent<SpellGrid>();
				component.setPosition(position);
			}
			zero.x += HALF_TILE_WIDTH;
			zero.y += HALF_TILE_HEIGHT;
		}
	}

	/// <summary>
	/// Unlike the placement marker, this always pans only by the overflow amount and never centres
	/// on the target.
	/// </summary>
	public void SetLocation(WorldCoordinate target)
	{
		base.transform.localPosition = PVPMapData.MapData.ConvertWorldCoordinateToPixelPosition(target);
		base.transform.localRotation = Quaternion.identity;
		base.transform.localScale = Vector3.one;
		UpdateGrids();
		AdjustCamera();
	}

	public void OnConfirmPressed()
	{
		// The selection is rebuilt here so the request reflects the tiles under the marker right
		// now, not the ones from the last frame.
		UpdateSelectedTiles();
		Coordinate coordinate = PVPMapData.MapData.ConvertWorldCoordinateToKXY(m_WorldLocation);
		// Casting is refused outside the kingdom of the player's city.
		if (coordinate.K != PlayerData.inst.playerCityData.cityLocation.K)
		{
			UIManager.inst.toast.Show(ScriptLocalization.Get("toast_spell_other_kingdom_forbidden"), null, 3f);
		}
		else
		{
			if (!HaveValidTiles)
			{
				UIManager.inst.toast.Show(ScriptLocalization.Get("toast_spell_area_no_valid_target"), null, 3f);
				return;
			}
			// Only x and y of the centre go in "target", while "all_target" lists the x and y of
			// every castable tile. No kingdom is sent.
			Hashtable hashtable = new Hashtable();
			hashtable["x"] = coordinate.X;
			hashtable["y"] = coordinate.Y;
			Hashtable hashtable2 = new Hashtable();
			hashtable2["config_id"] = m_TempleSkillInfo.internalId;
			hashtable2["target"] = hashtable;
			ArrayList arrayList = new ArrayList();
			foreach (TileData allSelectedTile in m_allSelectedTiles)
			{
				if (allSelectedTile.CurrentSpellAbleState == TileData.SpellAbleState.SpellAbleTrue)
				{
					ArrayList arrayList2 = arrayList;
					Hashtable hashtable3 = new Hashtable();
					hashtable3.Add("x", allSelectedTile.Location.X);
					hashtable3.Add("y", allSelectedTile.Location.Y);
					arrayList2.Add(hashtable3);
				}
			}
			hashtable2["all_target"] = arrayList;
			MessageHub.inst.GetPortByAction("AllianceTemple:castSpell").SendRequest(hashtable2, delegate(bool result, object param)
			{
				// The cast sound plays only on success and only for skills whose NeedDonation is
				// 0.
				if (result && m_TempleSkillInfo.NeedDonation == 0)
				{
					AudioManager.Instance.PlaySound("sfx_alliance_altar_cast_spell", false);
				}
			}, true);
			Coordinate targetLocation = PVPMapData.MapData.ConvertWorldCoordinateToKXY(m_WorldLocation);
			// OnConfirm runs right after the request is sent, without waiting for the server's
			// reply.
			if (OnConfirm != null)
			{
				OnConfirm(targetLocation);
			}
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
		// Moves the same way as the placement marker: steps of 0.001 or less on screen are
		// skipped, steps near the viewport edge are scaled by WALK_CROSS_FACTOR, and the result is
		// clamped to the map.
		Vector3 worldHitPoint = m_TileCamera.GetWorldHitPoint(gesture.Position);
		if (!(Vector3.Distance(m_LastScreenPosition, gesture.Position) <= MOVEMENT_TOLERANCE))
		{
			m_LastScreenPosition = gesture.Position;
			Vector3 vector = worldHitPoint - m_LastCursorPosition;
			m_LastCursorPosition = worldHitPoint;
			float d = ((!IsWalkCross) ? 1f : WALK_CROSS_FACTOR);
			base.transform.position += d * vector;
			ClampPosition();
			UpdateGrids();
			AdjustCamera();
		}
	}

	/// <summary>
	/// Snaps to the tile under the marker and then runs UpdateGrids and AdjustCamera through
	/// SetLocation.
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

	/// <summary>
	/// Pans by the amount the Response box extends past the inset viewport. On each axis the
	/// max-side check runs last, so it wins when both sides overflow.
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

	/// <summary>
	/// True when any Response box edge is within 0.001 of the inset viewport edge or beyond it.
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
	/// Returns an all-zero Rect when no camera has been set through InitCamera.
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

	private void Update()
	{
		UpdateGrids();
	}

	/// <summary>
	/// Called every frame, but it recomputes the tiles only on a coordinate change or after a block
	/// load, because UpdateSelectedTiles queries the map for every cell.
	/// </summary>
	private void UpdateGrids()
	{
		m_WorldLocation = PVPMapData.MapData.ConvertPixelPositionToWorldCoordinate(base.transform.localPosition);
		if (m_selectTilesDirty || !m_PreWorldPosition.Equals(m_WorldLocation))
		{
			m_selectTilesDirty = false;
			m_PreWorldPosition = m_WorldLocation;
			UpdateSelectedTiles();
		}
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
	/// Uses the city's kingdom and the world positions of tiles (1,1) and (1279,2559) as opposite
	/// corners. The far corner gives yMin.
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
	/// Clamps only x and y, leaving z as it is.
	/// </summary>
	private void ClampPosition()
	{
		Rect constraint = GetConstraint();
		Vector3 position = base.transform.position;
		position.x = Mathf.Clamp(position.x, constraint.min.x, constraint.max.x);
		position.y = Mathf.Clamp(position.y, constraint.min.y, constraint.max.y);
		base.transform.position = position;
	}
}
