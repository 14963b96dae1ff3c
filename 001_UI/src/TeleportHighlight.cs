/*
 * Shows a placement preview on the world map: a four-tile diamond footprint, a city or building
 * model above it, and the action buttons for the current mode. It then turns the chosen tile into
 * a teleport or placement request. Setup stores the mode and map data, positions the preview, pans
 * the camera and spawns the model; InitCamera has to come first because the camera adjustment
 * calls the stored TileCamera. While a drag runs, CityRoot follows the cursor, UpdateGrids snaps
 * the root transform to snap colliders, and UpdateWorldCoords recomputes the footprint, its green
 * or red tint and the button states. Confirming converts the top tile to a kingdom coordinate and
 * dispatches on the mode to a popup and a server request, and the reply callbacks share the same
 * error handling.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DB;
using I2.Loc;
using UI;
using UnityEngine;

/// <summary>
/// One instance serves one teleport or placement session. The TeleportMode set by Setup decides the
/// tile rules, buttons, preview model and server action that apply.
/// </summary>
public class TeleportHighlight : MonoBehaviour
{
	/// <summary>
	/// Shop ID of the advanced teleport. It is used only with the shop-ID calls (count, price,
	/// can-buy, use and buy-and-use), unlike the item-ID constants below.
	/// </summary>
	public const string SHOPITEM_TELEPORT = "shopitem_targettele";
	/// <summary>
	/// Item IDs for the alliance teleports. GetAllianceTeleportItemInfo and HasAllianceTeleport
	/// choose one of these two by mode.
	/// </summary>
	public const string ALLIANCE_TELEPORT = "item_alliancetele";
	public const string ALLIANCE_TELEPORT_PLUGIN = "item_alliancetele_plugin";
	/// <summary>
	/// Item ID that FortressTeleport spends and HasFortressTeleport counts.
	/// </summary>
	public const string FORTRESS_TELEPORT = "item_fortress_teleport";
	/// <summary>
	/// Shop ID of the kingdom return teleport, used in KINGDOM_TELEPORT_BACK both when the player
	/// owns one and when buying one.
	/// </summary>
	public const string KINGDOM_TELEPORT_BACK = "shopitem_excalibur_war_tele_back";

	private const float POSITION_TOLERANCE = 0.001f;
	/// <summary>
	/// Used in two places: as the minimum screen movement before UpdateDragging acts, and as the
	/// margin by which IsWalkCross treats the preview as touching the viewport edge.
	/// </summary>
	private const float MOVEMENT_TOLERANCE = 0.001f;

	/// <summary>
	/// Multiplier on the drag delta while the preview touches the viewport edge. At 0.5, a 2-unit
	/// cursor move shifts CityRoot by 1 unit while AdjustCamera pans the camera to keep it in view.
	/// </summary>
	public float WALK_CROSS_FACTOR = 0.5f;
	/// <summary>
	/// Margins in world units that GetViewport cuts from each side of the camera viewport. The
	/// Response bounds are kept inside the smaller rectangle.
	/// </summary>
	public float VIEWPORT_TOP = 1f;
	public float VIEWPORT_BOTTOM = 2.1f;
	public float VIEWPORT_LEFT = 1.5f;
	public float VIEWPORT_RIGHT = 1.5f;
	/// <summary>
	/// Starts true. Setup sets it false for the three alliance war modes, and the war actions and
	/// OnTeleportCallback set it back to true.
	/// </summary>
	public bool CanDestroy = true;

	/// <summary>
	/// Tile tints: Row1[0] is the top tile, Row1[1] the right, Row2[0] the left and Row2[1] the
	/// bottom. UpdateWorldCoords indexes both arrays at 0 and 1, so each needs two entries.
	/// </summary>
	public SpriteRenderer[] Row1;
	public SpriteRenderer[] Row2;

	/// <summary>
	/// Snap targets, checked in array order by UpdateGrids. The first one that contains the
	/// Response centre wins.
	/// </summary>
	public BoxCollider2D[] Snap;
	/// <summary>
	/// Hit area of the preview. StartDragging begins a drag only when the cursor falls inside it,
	/// and its bounds drive camera panning and the edge slow-down.
	/// </summary>
	public BoxCollider2D Response;

	/// <summary>
	/// Moved directly by the drag, and the parent of the spawned preview model. It is reset to
	/// local zero when the drag ends.
	/// </summary>
	public GameObject CityRoot;

	/// <summary>
	/// Reference point for snapping: the root transform moves by the offset from this object to the
	/// hit snap collider. It is hidden in ALLIANCE_WAR_TELEPORT.
	/// </summary>
	public GameObject CityOrigin;

	public UIButton CancelButton;
	public UIButton UseTeleport;
	public UIButton UseArtifactTeleport;
	public UIButton BuyAndUseTeleport;
	public UIButton UseAllianceTeleport;
	public UIButton UseAllianceFortressTeleport;
	public UIButton PlaceFortress;
	public UIButton KingdomTeleport;
	public UIButton AllianceWarBackTeleportButton;
	public UIButton AllianceWarTeleportButton;

	public UILabel Price;

	public UILabel LabelAllianceWarLeft;
	public UILabel LabelAllianceWarRight;

	/// <summary>
	/// Invoked with the target kingdom coordinate. OnConfirmPressed explains when this runs
	/// relative to the request.
	/// </summary>
	public OnConfirmCallback OnConfirm;
	public OnCancelCallback OnCancel;

	public UITexture AllianceTeleportIcon;
	public UILabel AllianceTeleportItemName;

	private WorldCoordinate m_T;          // TOP
	private WorldCoordinate m_L;          // LEFT
	private WorldCoordinate m_R;          // RIGHT
	private WorldCoordinate m_B;          // BOTTOM

	/// <summary>
	/// True only when the current drag started on the Response collider. It gates both
	/// UpdateDragging and StopDragging.
	/// </summary>
	private bool m_Dragging = false;
	/// <summary>
	/// World-space hit point of the last handled cursor position. UpdateDragging moves CityRoot by
	/// the difference between this and the new hit point.
	/// </summary>
	private Vector3 m_LastCursorPosition;
	/// <summary>
	/// Screen position of the last handled drag step. It is compared against MOVEMENT_TOLERANCE so
	/// that tiny moves are skipped.
	/// </summary>
	private Vector2 m_LastScreenPosition;

	private TileCamera m_TileCamera;
	private TeleportMode m_TeleportMode;

	private DynamicMapData m_MapData;
	private Transform m_Parent;

	/// <summary>
	/// Budget of hint toasts for the alliance and fortress teleport modes. Setup sets it to 3 and
	/// each finished toast takes one off, so at most three are shown per session.
	/// </summary>
	private int m_AllianceTeleportToastCount = 0;
	/// <summary>
	/// Prevents a new hint toast from starting while one is still on screen.
	/// </summary>
	private bool m_AllianceTeleportToastShowing = false;
	/// <summary>
	/// Config ID of the alliance building to place. In PLACE_WORLD_BOSS it is used as an item ID
	/// instead.
	/// </summary>
	private long m_AllianceBuildingID = 0;
	/// <summary>
	/// Kingdom coordinate of the starting target. GetConstraint keeps only its kingdom and replaces
	/// X and Y with the map corners.
	/// </summary>
	private Coordinate m_InitialLocation;
	/// <summary>
	/// Set by the city decoration VFX callback. Update then runs UpdateOrder once and clears the
	/// flag.
	/// </summary>
	private bool _zOrderDirty = false;
	/// <summary>
	/// Spawned preview model for the city and alliance building modes. It is null in world boss
	/// mode and whenever no model was spawned.
	/// </summary>
	private GameObject _buildingGameObject;

	/// <summary>
	/// Must be called before Setup, because SetLocation ends in AdjustCamera or
	/// AdjustCameraToTargetCenter and both call Translate on this camera.
	/// </summary>
	public void InitCamera(TileCamera tileCamera)
	{
		m_TileCamera = tileCamera;
	}

	/// <summary>
	/// Order matters here. The map data must be stored before the target is converted, and
	/// SetLocation runs before GenerateBuilding so the model is created on a preview that is
	/// already positioned. For the city modes, data is expected to be a CityData; anything else
	/// leaves those modes without a model.
	/// </summary>
	public void Setup(TeleportMode teleportMode, DynamicMapData mapData, Transform parent, WorldCoordinate target, long allianceBuildingID, object data = null, bool keepTargetInCenter = false)
	{
		m_TeleportMode = teleportMode;
		m_MapData = mapData;
		m_Parent = parent;
		m_AllianceBuildingID = allianceBuildingID;
		// Only the kingdom part is used later, by GetConstraint, to keep dragging inside this
		// kingdom's map.
		m_InitialLocation = m_MapData.ConvertWorldCoordinateToKXY(target);
		
		// The alliance item modes show the item's icon and localized name and start the first of
		// up to three hint toasts. These modes cannot be dragged.
		if (m_TeleportMode == TeleportMode.ALLIANCE_TELEPORT || m_TeleportMode == TeleportMode.ALLIANCE_TELEPORT_PLUGIN)
		{
			ItemStaticInfo itemInfo = GetAllianceTeleportItemInfo();
			if (itemInfo != null)
			{
				if (AllianceTeleportIcon != null)
				{
					BuilderFactory.Instance.HandyBuild(AllianceTeleportIcon, itemInfo.ImagePath, null, true, false, string.Empty);
				}
				
				if (AllianceTeleportItemName != null)
				{
					AllianceTeleportItemName.text = itemInfo.LocName;
				}
			}
			
			m_AllianceTeleportToastCount = 3;
			ShowAllianceTeleportToast();
		}
		else if (m_TeleportMode == TeleportMode.FORTRESS_TELEPORT)
		{
			m_AllianceTeleportToastCount = 3;
			ShowAllianceFortressTeleportToast();
		}
		
		// The alliance war modes start out undeletable. The war actions and OnTeleportCallback set
		// CanDestroy back to true.
		CanDestroy = teleportMode != TeleportMode.ALLIANCE_WAR_ENTER_TELEPORT 
			&& teleportMode != TeleportMode.ALLIANCE_WAR_TELEPORT 
			&& teleportMode != TeleportMode.ALLIANCE_WAR_BACK_TELEPORT;

		SetLocation(target, keepTargetInCenter);

		GenerateBuilding(data);

		TeleportManager.Instance.SetTeleportMode(teleportMode);

	}

	public TeleportMode GetTeleportMode()
	{
		return m_TeleportMode;
	}

	/// <summary>
	/// Places the root at the tile's pixel position with identity rotation and unit scale, then
	/// recomputes the four tiles. It then either centres the camera on the Response collider or
	/// pans only as far as needed to bring it inside the viewport margins.
	/// </summary>
	private void SetLocation(WorldCoordinate target, bool keepTargetInCenter=false)
	{
		transform.localPosition = m_MapData.ConvertWorldCoordinateToPixelPosition(target);
		transform.localRotation = Quaternion.identity;
		transform.localScale = Vector3.one;

		UpdateWorldCoords();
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
	/// Converts the top tile to a kingdom coordinate, runs the mode's action, then calls OnConfirm
	/// at once. For most modes TakeAction only opens a confirmation popup, so OnConfirm runs before
	/// the player answers it or the server replies. Modes with no case in TakeAction only reach
	/// OnConfirm.
	/// </summary>
	public void OnConfirmPressed()
	{
		Coordinate targetLocation =  m_MapData.ConvertWorldCoordinateToKXY(m_T);

		TakeAction(targetLocation);

		if(OnConfirm != null)
		{
			OnConfirm(targetLocation);
		}
	}

	/// <summary>
	/// Handler for the left-hand button of the alliance war modes. In the enter mode it returns the
	/// PVP map to the player's city behind a cloud transition: the HUD shows at once, but touch and
	/// auto zoom come back only after the cloud is poked. In the war teleport mode it asks the PVP
	/// controller to send the player back. Both modes then put the map back in normal mode and
	/// clear the payload's in-teleport flag; in other modes only these last steps and CanDestroy
	/// apply.
	/// </summary>
	public void OnAllianceWarBackTeleport()
	{
		CanDestroy = true;
		if (m_TeleportMode == TeleportMode.ALLIANCE_WAR_ENTER_TELEPORT)
		{
			
			PVPSystem.Instance.Map.CurrentKXY = PlayerData.inst.playerCityData.cityLocation;
			PVPSystem.Instance.Map.GotoLocation(PlayerData.inst.playerCityData.cityLocation, false);
			// CoverCloud's callback runs PokeCloud, whose callback restores zoom and input, so
			// input stays off until the whole transition has ended.
			UI.UIManager.inst.Cloud.CoverCloud(() => {
				UI.UIManager.inst.Cloud.PokeCloud(() => { 
					UIManager.inst.tileCamera.StartAutoZoom();
					UIManager.inst.EnableUI2DTouchAndMouse();
				});
			});
			UIManager.inst.publicHUD.ShowHUD();
		}
		else if (m_TeleportMode == TeleportMode.ALLIANCE_WAR_TELEPORT)
		{
			AllianceWarBackTeleport();
		}

		PVPSystem.Instance.Map.EnterNormalMode();

		AllianceWarPayload.Instance.IsInAllianceWarTeleport = false;
	}

	public void OnAllianceWarTeleport()
	{
		OnConfirmPressed();
	}

	/// <summary>
	/// Handler for the kingdom teleport button. It takes the current top tile and goes through the
	/// confirmation popup in KingdomTeleportAction.
	/// </summary>
	public void OnWarTeleport()
	{
		Coordinate targetLocation =  m_MapData.ConvertWorldCoordinateToKXY(m_T);
		KingdomTeleportAction(targetLocation);
	}

	/// <summary>
	/// Asks for confirmation, then sends city:placeInTargetKingdom with k, x and y. On success,
	/// OnConfirm gets the target. On failure, error code 1400040 in the reply refreshes the map
	/// block around the target, and other codes are ignored. A reply that is not a Hashtable is
	/// ignored.
	/// </summary>
	private void KingdomTeleportAction(Coordinate targetLocation)
	{
		MessageBoxWith1Button.Parameter parameter = new MessageBoxWith1Button.Parameter();
		parameter.Title = ScriptLocalization.Get("id_uppercase_teleport", true);
		parameter.Content = ScriptLocalization.Get("teleport_adv_confirm", true);
		parameter.Okay = ScriptLocalization.Get("id_uppercase_confirm", true);
		parameter.OkayCallback = delegate()
		{
			Hashtable getChatEmotionData = new Hashtable();
			getChatEmotionData["k"] = targetLocation.K;
			getChatEmotionData["x"] = targetLocation.X;
			getChatEmotionData["y"] = targetLocation.Y;
			
			MessageHub.inst.GetPortByAction("city:placeInTargetKingdom").SendRequest(getChatEmotionData, delegate(bool ret, object orgData)
			{	
				if (ret)
				{
					if(OnConfirm != null)
					{
						OnConfirm(targetLocation);
					}
				}
				else
				{
					Hashtable data = orgData as Hashtable;
					if (data == null)
						return;
					if (data.ContainsKey("errno"))
					{
						int errno = 0;
						// TryParse leaves errno at 0 when the value is not an integer, and 0
						// matches no case.
						int.TryParse(data["errno"].ToString(), out errno);
						switch (errno)
						{
						case 1400040:
							Utils.RefreshBlock(targetLocation, null);
							break;
						}
					}
				}
			});
		};

		UIManager.inst.OpenPopup("MessageBoxWith1Button", parameter);
	}

	public void OnCancelButtonPressed()
	{
		if(OnCancel != null)
		{
			OnCancel();
		}
	}

	/// <summary>
	/// Tests a world point against a box collider in the collider's local space, so the transform's
	/// position, rotation and scale are all taken into account. The box is centred on offset:
	/// offset (0,0) with size (2,1) gives a rect from (-1,-0.5) to (1,0.5). Rect.Contains counts
	/// points on the min edges as inside and points on the max edges as outside.
	/// </summary>
	public static bool Box2DOverlapPoint(BoxCollider2D collider, Vector2 point)
	{
	    // The Vector2 becomes a Vector3 with z = 0, and the z of the local result is dropped
	    // again.
	    point = collider.transform.InverseTransformPoint(point);
	    var r = new Rect()
	    {
	        min = collider.offset - 0.5f * collider.size,
	        size = collider.size,
	    };
	    bool overlap = r.Contains(point);
	    return overlap;
	}

	/// <summary>
	/// True when the world position of the given world coordinate lies inside the Response
	/// collider.
	/// </summary>
	public bool IsCollide(WorldCoordinate location)
	{
		
		Vector3 point = m_MapData.ConvertWorldCoordinateToWorldPosition(location);
		
		bool overlap = Box2DOverlapPoint(Response, new Vector2(point.x, point.y));
		return overlap;
	}
    
	/// <summary>
	/// Begins a drag only in the free-moving modes and only when the press lands on the Response
	/// collider. The alliance war modes ignore drags. The alliance and fortress item modes show a
	/// hint toast instead, so their preview stays where Setup put it.
	/// </summary>
	public void StartDragging(DragGesture gesture)
    {
		if (m_TeleportMode == TeleportMode.ALLIANCE_WAR_BACK_TELEPORT
		 || m_TeleportMode == TeleportMode.ALLIANCE_WAR_ENTER_TELEPORT
		 || m_TeleportMode == TeleportMode.ALLIANCE_WAR_TELEPORT)
		{
			return;
		}

		if (m_TeleportMode == TeleportMode.ALLIANCE_TELEPORT || m_TeleportMode == TeleportMode.ALLIANCE_TELEPORT_PLUGIN)
		{
			ShowAllianceTeleportToast();
			return;
		}
		
		if (m_TeleportMode == TeleportMode.FORTRESS_TELEPORT)
		{
			ShowAllianceFortressTeleportToast();
			return;
		}
		
		// Both positions are stored so that UpdateDragging can compare screen movement and move by
		// the world delta from this starting point.
		m_LastScreenPosition = gesture.Position;
		m_LastCursorPosition = m_TileCamera.GetWorldHitPoint(gesture.Position);

		WorldCoordinate cursorLocation = m_MapData.ConvertWorldPositionToWorldCoordinate(m_LastCursorPosition);

		m_Dragging = IsCollide(cursorLocation);
    }

	/// <summary>
	/// Shows the alliance teleport hint if the budget is not used up and no hint is already
	/// showing. OnAllianceTeleportToastFinished releases the flag and spends one unit of the
	/// budget.
	/// </summary>
	private void ShowAllianceTeleportToast()
	{
		if (m_AllianceTeleportToastCount > 0 && !m_AllianceTeleportToastShowing)
		{
			m_AllianceTeleportToastShowing = true;
			string text = ScriptLocalization.Get("alliance_teleport_tip", true);
			UIManager.inst.toast.Show(text, new System.Action(OnAllianceTeleportToastFinished), 2.0f, true);
		}
	}
	
	/// <summary>
	/// Fortress version of the hint. It shares the counter and the flag with the alliance hint.
	/// </summary>
	private void ShowAllianceFortressTeleportToast()
	{
		if (m_AllianceTeleportToastCount > 0 && !m_AllianceTeleportToastShowing)
		{
			m_AllianceTeleportToastShowing = true;
			string text = ScriptLocalization.Get("alliance_fortress_teleport_tip", true);
			UIManager.inst.toast.Show(text, new System.Action(OnAllianceTeleportToastFinished), 2.0f, true);
		}
	}
	
	private void OnAllianceTeleportToastFinished()
	{
		m_AllianceTeleportToastShowing = false;
		--m_AllianceTeleportToastCount;
	}

	/// <summary>
	/// Each step that moves more than MOVEMENT_TOLERANCE on screen shifts CityRoot by the world
	/// delta (halved by default near the viewport edge), clamps it to the kingdom map, snaps the
	/// root, recomputes tiles and buttons, and pans the camera. Steps below the tolerance are
	/// skipped without updating the stored positions, so small moves add up until together they
	/// pass it.
	/// </summary>
	public void UpdateDragging(DragGesture gesture)
	{
		if (m_Dragging)
		{
			Vector3 currentCursorPosition = m_TileCamera.GetWorldHitPoint(gesture.Position);
			if (Vector3.Distance(m_LastScreenPosition, gesture.Position) > MOVEMENT_TOLERANCE)
			{
				m_LastScreenPosition = gesture.Position;
				Vector3 delta = currentCursorPosition - m_LastCursorPosition;
				m_LastCursorPosition = currentCursorPosition;
				float coefficient = IsWalkCross ? WALK_CROSS_FACTOR : 1;
				// Example: a delta of (2, -1, 0) with IsWalkCross true and a factor of 0.5 moves
				// CityRoot by (1, -0.5, 0).
				Vector3 t = CityRoot.transform.position + (coefficient * delta);
				CityRoot.transform.position = t;
				ClampPosition();

				UpdateGrids();
				UpdateWorldCoords();

				AdjustCamera();
			}
		}
	}

	/// <summary>
	/// Pans the camera just enough to bring the Response bounds back inside the inset viewport.
	/// Example: an inset left edge at 10 and bounds starting at 8 give translate.x = -2. Each axis
	/// is set by at most one of its checks at a time; if the bounds overflow both sides, the right
	/// or top check runs later and decides.
	/// </summary>
	private void AdjustCamera()
	{
		Rect viewport = GetViewport();
		Rect range = CalculateRange();
		Vector3 translate = Vector3.zero;
		float left = viewport.min.x;
		float right = viewport.max.x;
		float bottom = viewport.min.y;
		float top = viewport.max.y;
		if (range.min.x < left)
		{
			translate.x = range.min.x - left;
		}

		if (range.max.x > right)
		{
			translate.x = range.max.x - right;
		}

		if (range.min.y < bottom)
		{
			translate.y = range.min.y - bottom;
		}

		if (range.max.y > top)
		{
			translate.y = range.max.y - top;
		}

		m_TileCamera.Translate(translate);
	}

	/// <summary>
	/// Moves the camera in x and y so it sits over the Response collider's position. z is zeroed so
	/// the camera keeps its depth.
	/// </summary>
	private void AdjustCameraToTargetCenter()
	{
		Vector3 cameraPos = m_TileCamera.transform.position;
		Vector3 target = Response.transform.position;
		Vector3 translate = target - cameraPos;
		translate.z = 0;
		m_TileCamera.Translate(translate);
	}

	/// <summary>
	/// True when any edge of the Response bounds is past, or within MOVEMENT_TOLERANCE of, the
	/// matching edge of the inset viewport. UpdateDragging then scales the drag by
	/// WALK_CROSS_FACTOR.
	/// </summary>
	private bool IsWalkCross
	{
		get
		{
			Rect viewport = GetViewport();
			Rect range = CalculateRange();
			float left = viewport.min.x;
			float right = viewport.max.x;
			float bottom = viewport.min.y;
			float top = viewport.max.y;
			return (range.min.x < left + MOVEMENT_TOLERANCE) || (range.max.x > right - MOVEMENT_TOLERANCE) || (range.min.y < bottom + MOVEMENT_TOLERANCE) || (range.max.y > top - MOVEMENT_TOLERANCE);
		}
	}

	/// <summary>
	/// Shrinks the camera viewport by the four margins. Example: a camera spanning x 0 to 20 and y
	/// 0 to 12 gives x 1.5 to 18.5 and y 2.1 to 11. Without a camera the result is an empty rect at
	/// the origin.
	/// </summary>
	private Rect GetViewport()
	{
		Rect viewport = new Rect();
		if (m_TileCamera != null)
		{
			Rect cameraViewport = m_TileCamera.GetViewport();
			float left = cameraViewport.min.x + VIEWPORT_LEFT;
			float right = cameraViewport.max.x - VIEWPORT_RIGHT;
			float bottom = cameraViewport.min.y + VIEWPORT_BOTTOM;
			float top = cameraViewport.max.y - VIEWPORT_TOP;
			viewport.min = new Vector2(left, bottom);
			viewport.max = new Vector2(right, top);
		}
		
		return viewport;
	}
	
    /// <summary>
    /// Ends a drag that started on the preview. CityRoot goes back to local zero, and the root's
    /// current world position, already snapped by UpdateGrids, is converted to a tile and passed to
    /// SetLocation. SetLocation aligns the root to that tile's exact pixel position and pans the
    /// camera.
    /// </summary>
    public void StopDragging()
    {
		if (m_Dragging)
		{
			CityRoot.transform.localPosition = Vector3.zero;

			WorldCoordinate cursorLocation = m_MapData.ConvertWorldPositionToWorldCoordinate(transform.position);

			SetLocation(cursorLocation);
		}
		m_Dragging = false;

    }
	
	/// <summary>
	/// Runs every frame, not only while dragging, so tile tints, button states and prices follow
	/// changes in the inventory and the map. A pending z-order refresh from the decoration VFX is
	/// applied here once.
	/// </summary>
	void Update()
	{
		UpdateGrids();
		UpdateWorldCoords();
		if (_zOrderDirty)
		{
			_zOrderDirty = false;
			UpdateOrder();
		}
	}

	/// <summary>
	/// A tile qualifies only if the map has a reference tile for it and neither X nor Y is 0. By
	/// operator precedence, the test is Terrain, or None, or WonderTree when ignoreWonderArea is
	/// false. Example: a WonderTree tile passes for a teleport but fails for a PLACE_ mode, which
	/// passes true.
	/// </summary>
	private bool CanTeleport(Coordinate location, bool ignoreWonderArea = false)
	{
		TileData reference = m_MapData.GetReferenceAt(location);
		if (reference != null && location.X != 0 && location.Y != 0)
		{
			return reference.TileType == TileType.Terrain || !ignoreWonderArea && reference.TileType == TileType.WonderTree || reference.TileType == TileType.None;
		}
		return false;
	}

	/// <summary>
	/// Snaps the root transform while CityRoot keeps following the cursor. The Response centre is
	/// tested against each snap collider. On the first hit the root moves by the offset from
	/// CityOrigin to that collider; otherwise the root jumps to CityRoot's position. In both
	/// branches CityRoot is written back to the position read at the start.
	/// </summary>
	private void UpdateGrids()
	{
		Vector3 city = CityRoot.transform.position;
		Vector3 response = Response.transform.position;
		bool isSnap = false;
		BoxCollider2D snapCollider = null;
		for (int i = 0; i < Snap.Length; i++)
		{
			snapCollider = Snap[i];
			isSnap = Box2DOverlapPoint(snapCollider, new Vector2(response.x, response.y));
			if (isSnap)
			{
				break;
			}
		}
		if (isSnap)
		{
			Vector3 offset = snapCollider.transform.position - CityOrigin.transform.position;
			Vector3 p = transform.position + offset;
			transform.position = p;
			CityRoot.transform.position = city;
		}
		else
		{
			transform.position = city;
			CityRoot.transform.position = city;
		}
	}

	/// <summary>
	/// Derives the four footprint tiles from the root's pixel position, tints them, and sets which
	/// buttons show and are enabled for the current mode. Example: a top tile of (10,20) gives left
	/// (9,21), right (11,21) and bottom (10,22). Teleport modes check the tiles with
	/// ignoreWonderArea false; the PLACE_ modes listed below pass true.
	/// </summary>
	private void UpdateWorldCoords()
	{
		m_T = m_MapData.ConvertPixelPositionToWorldCoordinate(transform.localPosition);
		m_L = new WorldCoordinate(m_T.X - 1, m_T.Y + 1);
		m_R = new WorldCoordinate(m_T.X + 1, m_T.Y + 1);
		m_B = new WorldCoordinate(m_T.X, m_T.Y + 2);

		Coordinate targetLocation = m_MapData.ConvertWorldCoordinateToKXY(m_T);
		Coordinate leftLocation = m_MapData.ConvertWorldCoordinateToKXY(m_L);
		Coordinate rightLocation = m_MapData.ConvertWorldCoordinateToKXY(m_R);
		Coordinate bottomLocation = m_MapData.ConvertWorldCoordinateToKXY(m_B);
		bool ignoreWonderArea = m_TeleportMode == TeleportMode.PLACE_WORLD_BOSS || 
			m_TeleportMode == TeleportMode.PLACE_FORTRESS ||
			m_TeleportMode == TeleportMode.PLACE_WAREHOUSE || 
			m_TeleportMode == TeleportMode.PLACE_FARM ||
			m_TeleportMode == TeleportMode.PLACE_SAWMILL ||
			m_TeleportMode == TeleportMode.PLACE_MINE ||
			m_TeleportMode == TeleportMode.PLACE_HOUSE ||
			m_TeleportMode == TeleportMode.PLACE_PORTAL ||
			m_TeleportMode == TeleportMode.PLACE_HOSPITAL ||
			m_TeleportMode == TeleportMode.PLACE_DRAGON_ALTAR ||
			m_TeleportMode == TeleportMode.PLACE_VALHALLA;
		// Alliance resource and facility buildings must also sit inside the player's alliance zone
		// borders. A tile is green only if it is free and inside a border, and PlaceFortress is
		// enabled only when all four tiles are. PLACE_FORTRESS and PLACE_WORLD_BOSS are not in
		// this list and skip the border test.
		if (m_TeleportMode == TeleportMode.PLACE_WAREHOUSE || 
		    m_TeleportMode == TeleportMode.PLACE_FARM ||
		    m_TeleportMode == TeleportMode.PLACE_SAWMILL ||
		    m_TeleportMode == TeleportMode.PLACE_MINE ||
		    m_TeleportMode == TeleportMode.PLACE_HOUSE ||
		    m_TeleportMode == TeleportMode.PLACE_PORTAL ||
		    m_TeleportMode == TeleportMode.PLACE_HOSPITAL ||
		    m_TeleportMode == TeleportMode.PLACE_DRAGON_ALTAR ||
		    m_TeleportMode == TeleportMode.PLACE_VALHALLA)
		{
			Coordinate targetLocation2 = m_MapData.ConvertWorldCoordinateToKXY(m_T);
			Coordinate leftLocation2 = m_MapData.ConvertWorldCoordinateToKXY(m_L);
			Coordinate rightLocation2 = m_MapData.ConvertWorldCoordinateToKXY(m_R);
			Coordinate bottomLocation2 = m_MapData.ConvertWorldCoordinateToKXY(m_B);
			bool ret1 = Contains(targetLocation2);
			bool ret2 = Contains(leftLocation2);
			bool ret3 = Contains(rightLocation2);
			bool ret4 = Contains(bottomLocation2);
			Row1[0].material.SetColor("_Color", (CanTeleport(targetLocation,ignoreWonderArea) && ret1) ? Color.green : Color.red);
			Row1[1].material.SetColor("_Color", (CanTeleport(rightLocation,ignoreWonderArea) && ret3) ? Color.green : Color.red);
			Row2[0].material.SetColor("_Color", (CanTeleport(leftLocation,ignoreWonderArea) && ret2) ? Color.green : Color.red);
			Row2[1].material.SetColor("_Color", (CanTeleport(bottomLocation,ignoreWonderArea) && ret4) ? Color.green : Color.red);
			
			UseAllianceTeleport.gameObject.SetActive(false);
			UseAllianceFortressTeleport.gameObject.SetActive(false);
			UseTeleport.gameObject.SetActive(false);
			UseArtifactTeleport.gameObject.SetActive(false);
			BuyAndUseTeleport.gameObject.SetActive(false);
			PlaceFortress.gameObject.SetActive(true);
			KingdomTeleport.gameObject.SetActive(false);
			AllianceWarBackTeleportButton.gameObject.SetActive(false);
			AllianceWarTeleportButton.gameObject.SetActive(false);

			bool ret = ((CanTeleport(targetLocation,ignoreWonderArea) && CanTeleport(leftLocation,ignoreWonderArea) 
			             && CanTeleport(rightLocation,ignoreWonderArea) && CanTeleport(bottomLocation,ignoreWonderArea)) 
			            && (ret1 && ret2 && ret3 && ret4));
			PlaceFortress.isEnabled = ret;
		}
		else
		{
			Row1[0].material.SetColor("_Color", CanTeleport(targetLocation,ignoreWonderArea) ? Color.green : Color.red);
			Row1[1].material.SetColor("_Color", CanTeleport(rightLocation,ignoreWonderArea) ? Color.green : Color.red);
			Row2[0].material.SetColor("_Color", CanTeleport(leftLocation,ignoreWonderArea) ? Color.green : Color.red);
			Row2[1].material.SetColor("_Color", CanTeleport(bottomLocation,ignoreWonderArea) ? Color.green : Color.red);
		}

		// Button sets for each mode follow, applied after the tint step. Each branch switches
		// every action button on or off explicitly for its mode.
		if (m_TeleportMode == TeleportMode.ADVANCE_TELEPORT)
		{
			UseAllianceTeleport.gameObject.SetActive(false);
			UseAllianceFortressTeleport.gameObject.SetActive(false);
			// The priority matches TakeAction: the artifact button wins over the owned item, and
			// the buy button shows only when the player has neither.
			UseTeleport.gameObject.SetActive(HasAdvanceTeleport() && !HasArtifactTeleport());
			UseArtifactTeleport.gameObject.SetActive(HasArtifactTeleport());
			BuyAndUseTeleport.gameObject.SetActive(!HasAdvanceTeleport() && !HasArtifactTeleport());
			PlaceFortress.gameObject.SetActive(false);
			KingdomTeleport.gameObject.SetActive(false);
			AllianceWarBackTeleportButton.gameObject.SetActive(false);
			AllianceWarTeleportButton.gameObject.SetActive(false);

			bool ret = ((CanTeleport(targetLocation) && CanTeleport(leftLocation) 
			    && CanTeleport(rightLocation) && CanTeleport(bottomLocation)));
			UseTeleport.isEnabled = ret;
			UseArtifactTeleport.isEnabled = ret;
			BuyAndUseTeleport.isEnabled = ret;
			// Red price text means the shop item cannot be bought right now. The price label is
			// refreshed every frame.
			Price.color = CanBuyAdvancedTeleport() ? Color.white : Color.red;
			Price.text = ItemBag.Instance.GetShopItemPrice(SHOPITEM_TELEPORT).ToString();
		}
		else if (m_TeleportMode == TeleportMode.WORLD_TELEPORT)
		{
			UseAllianceTeleport.gameObject.SetActive(false);
			UseAllianceFortressTeleport.gameObject.SetActive(false);
			UseTeleport.gameObject.SetActive(false);
			UseArtifactTeleport.gameObject.SetActive(false);
			BuyAndUseTeleport.gameObject.SetActive(false);
			PlaceFortress.gameObject.SetActive(false);
			KingdomTeleport.gameObject.SetActive(true);
			// World teleport also hides Cancel, which leaves KingdomTeleport as the only action.
			CancelButton.gameObject.SetActive(false);
			AllianceWarBackTeleportButton.gameObject.SetActive(false);
			AllianceWarTeleportButton.gameObject.SetActive(false);

			bool ret = (CanTeleport(targetLocation) && CanTeleport(leftLocation) 
			            && CanTeleport(rightLocation) && CanTeleport(bottomLocation));
			
			KingdomTeleport.isEnabled = ret;
		}
		else if (m_TeleportMode == TeleportMode.KINGDOM_TELEPORT_BACK)
		{
			UseAllianceTeleport.gameObject.SetActive(false);
			UseAllianceFortressTeleport.gameObject.SetActive(false);
			UseTeleport.gameObject.SetActive(HasKingdomTeleportBack());
			UseArtifactTeleport.gameObject.SetActive(false);
			BuyAndUseTeleport.gameObject.SetActive(!HasKingdomTeleportBack());
			PlaceFortress.gameObject.SetActive(false);
			KingdomTeleport.gameObject.SetActive(false);
			AllianceWarBackTeleportButton.gameObject.SetActive(false);
			AllianceWarTeleportButton.gameObject.SetActive(false);

			bool ret = ((CanTeleport(targetLocation) && CanTeleport(leftLocation) 
			             && CanTeleport(rightLocation) && CanTeleport(bottomLocation)));
			UseTeleport.isEnabled = ret;
			UseArtifactTeleport.isEnabled = ret;
			BuyAndUseTeleport.isEnabled = ret;
			Price.color = CanBuyKingdomTeleportBack() ? Color.white : Color.red;
			Price.text = ItemBag.Instance.GetShopItemPrice(KINGDOM_TELEPORT_BACK).ToString();
		}
		else if (m_TeleportMode == TeleportMode.ALLIANCE_WAR_ENTER_TELEPORT)
		{
			// War entry offers cancel and teleport on the two war buttons. They stay enabled
			// whatever the tiles are, and their labels come from localization keys.
			UseAllianceTeleport.gameObject.SetActive(false);
			UseAllianceFortressTeleport.gameObject.SetActive(false);
			UseTeleport.gameObject.SetActive(false);
			UseArtifactTeleport.gameObject.SetActive(false);
			BuyAndUseTeleport.gameObject.SetActive(false);
			PlaceFortress.gameObject.SetActive(false);
			KingdomTeleport.gameObject.SetActive(false);
			CancelButton.gameObject.SetActive(false);
			AllianceWarBackTeleportButton.gameObject.SetActive(true);
			AllianceWarTeleportButton.gameObject.SetActive(true);
			AllianceWarBackTeleportButton.isEnabled = true;
			AllianceWarTeleportButton.isEnabled = true;
			LabelAllianceWarLeft.text = Utils.XLAT("id_uppercase_cancel");
			LabelAllianceWarRight.text = Utils.XLAT("id_uppercase_teleport");
		}
		else if (m_TeleportMode == TeleportMode.ALLIANCE_WAR_TELEPORT)
		{
			UseAllianceTeleport.gameObject.SetActive(false);
			UseAllianceFortressTeleport.gameObject.SetActive(false);
			UseTeleport.gameObject.SetActive(false);
			UseArtifactTeleport.gameObject.SetActive(false);
			BuyAndUseTeleport.gameObject.SetActive(false);
			PlaceFortress.gameObject.SetActive(false);
			KingdomTeleport.gameObject.SetActive(false);
			CancelButton.gameObject.SetActive(false);
			AllianceWarBackTeleportButton.gameObject.SetActive(true);
			AllianceWarTeleportButton.gameObject.SetActive(true);
			// In the war teleport mode, the CityOrigin object and the citadel display are hidden.
			CityOrigin.SetActive(false);
			CitadelSystem.inst.ForceHide();
			AllianceWarBackTeleportButton.isEnabled = true;
			AllianceWarTeleportButton.isEnabled = true;
			LabelAllianceWarLeft.text = Utils.XLAT("id_uppercase_return_home");
			LabelAllianceWarRight.text = Utils.XLAT("alliance_fort_place_fort_button");
		}
		else if (m_TeleportMode == TeleportMode.ALLIANCE_WAR_BACK_TELEPORT)
		{
			// Return mode offers only the kingdom teleport button, and it is always enabled.
			UseAllianceTeleport.gameObject.SetActive(false);
			UseAllianceFortressTeleport.gameObject.SetActive(false);
			UseTeleport.gameObject.SetActive(false);
			UseArtifactTeleport.gameObject.SetActive(false);
			BuyAndUseTeleport.gameObject.SetActive(false);
			PlaceFortress.gameObject.SetActive(false);
			KingdomTeleport.gameObject.SetActive(true);
			CancelButton.gameObject.SetActive(false);
			AllianceWarBackTeleportButton.gameObject.SetActive(false);
			AllianceWarTeleportButton.gameObject.SetActive(false);
			KingdomTeleport.isEnabled = true;
		}
		else if (m_TeleportMode == TeleportMode.ALLIANCE_TELEPORT || m_TeleportMode == TeleportMode.ALLIANCE_TELEPORT_PLUGIN)
		{
			UseAllianceTeleport.gameObject.SetActive(true);
			UseAllianceFortressTeleport.gameObject.SetActive(false);
			UseTeleport.gameObject.SetActive(false);
			UseArtifactTeleport.gameObject.SetActive(false);
			BuyAndUseTeleport.gameObject.SetActive(false);
			PlaceFortress.gameObject.SetActive(false);
			KingdomTeleport.gameObject.SetActive(false);
			AllianceWarBackTeleportButton.gameObject.SetActive(false);
			AllianceWarTeleportButton.gameObject.SetActive(false);

			bool ret = ((CanTeleport(targetLocation) && CanTeleport(leftLocation)
			             && CanTeleport(rightLocation) && CanTeleport(bottomLocation)));

			// Enabled only when the footprint is free and the bag holds the alliance item for this
			// mode. The button stays visible either way.
			UseAllianceTeleport.isEnabled = ret && HasAllianceTeleport();
		}
		else if (m_TeleportMode == TeleportMode.FORTRESS_TELEPORT)
		{
			UseAllianceTeleport.gameObject.SetActive(false);
			UseAllianceFortressTeleport.gameObject.SetActive(true);
			UseTeleport.gameObject.SetActive(false);
			UseArtifactTeleport.gameObject.SetActive(false);
			BuyAndUseTeleport.gameObject.SetActive(false);
			PlaceFortress.gameObject.SetActive(false);
			KingdomTeleport.gameObject.SetActive(false);
			AllianceWarBackTeleportButton.gameObject.SetActive(false);
			AllianceWarTeleportButton.gameObject.SetActive(false);
			
			bool ret = ((CanTeleport(targetLocation) && CanTeleport(leftLocation)
			             && CanTeleport(rightLocation) && CanTeleport(bottomLocation)));
			
			// The same rule, applied to the fortress teleport item.
			UseAllianceFortressTeleport.isEnabled = ret && HasFortressTeleport();
		}
		else if (m_TeleportMode == TeleportMode.PLACE_FORTRESS)
		{
			UseAllianceTeleport.gameObject.SetActive(false);
			UseAllianceFortressTeleport.gameObject.SetActive(false);
			UseTeleport.gameObject.SetActive(false);
			UseArtifactTeleport.gameObject.SetActive(false);
			BuyAndUseTeleport.gameObject.SetActive(false);
			PlaceFortress.gameObject.SetActive(true);
			KingdomTeleport.gameObject.SetActive(false);
			AllianceWarBackTeleportButton.gameObject.SetActive(false);
			AllianceWarTeleportButton.gameObject.SetActive(false);
			// Fortress and world boss placement use the wonder-ignoring tile test without the
			// alliance border test.
			bool ret = ((CanTeleport(targetLocation,ignoreWonderArea) && CanTeleport(leftLocation,ignoreWonderArea) 
			             && CanTeleport(rightLocation,ignoreWonderArea) && CanTeleport(bottomLocation,ignoreWonderArea)));
			PlaceFortress.isEnabled = ret;
		}
		else if (m_TeleportMode == TeleportMode.PLACE_WORLD_BOSS)
		{
			UseAllianceTeleport.gameObject.SetActive(false);
			UseAllianceFortressTeleport.gameObject.SetActive(false);
			UseTeleport.gameObject.SetActive(false);
			UseArtifactTeleport.gameObject.SetActive(false);
			BuyAndUseTeleport.gameObject.SetActive(false);
			PlaceFortress.gameObject.SetActive(true);
			KingdomTeleport.gameObject.SetActive(false);
			AllianceWarBackTeleportButton.gameObject.SetActive(false);
			AllianceWarTeleportButton.gameObject.SetActive(false);
			bool ret = ((CanTeleport(targetLocation,ignoreWonderArea) && CanTeleport(leftLocation,ignoreWonderArea) 
			             && CanTeleport(rightLocation,ignoreWonderArea) && CanTeleport(bottomLocation,ignoreWonderArea)));
			PlaceFortress.isEnabled = ret;
		}
		else if (m_TeleportMode == TeleportMode.ADVANCE_PIT_TELEPORT)
		{
			UseAllianceTeleport.gameObject.SetActive(false);
			UseAllianceFortressTeleport.gameObject.SetActive(false);
			UseTeleport.gameObject.SetActive(false);
			UseArtifactTeleport.gameObject.SetActive(false);
			// Pit teleport shows only the buy button. Its price comes from the pit payload and is
			// compared with the player's currency.
			BuyAndUseTeleport.gameObject.SetActive(true);
			PlaceFortress.gameObject.SetActive(false);
			KingdomTeleport.gameObject.SetActive(false);
			AllianceWarBackTeleportButton.gameObject.SetActive(false);
			AllianceWarTeleportButton.gameObject.SetActive(false);
			bool ret = ((CanTeleport(targetLocation) && CanTeleport(leftLocation) 
			             && CanTeleport(rightLocation) && CanTeleport(bottomLocation)));
			
			UseTeleport.isEnabled = ret;
			UseArtifactTeleport.isEnabled = ret;
			BuyAndUseTeleport.isEnabled = ret;
			Price.color = CanBuyAdvancePitTeleport() ? Color.white : Color.red;
			Price.text = PitExplorePayload.Instance.PitTeleportCost.ToString();
		}
	}

	/// <summary>
	/// True when any zone border of the player's alliance contains the coordinate; with no borders
	/// the answer is false. The list is fetched on every call, and UpdateWorldCoords calls this
	/// four times per frame in the building modes.
	/// </summary>
	private bool Contains(Coordinate p2)
	{
		List<ZoneBorderData> borders =  DBManager.inst.DB_ZoneBorder.GetZoneBordersByAllianceID(PlayerData.inst.allianceId);
		for (int i = 0; i < borders.Count; i++)
		{
			var b = borders[i];
			if (b.Contains((p2)))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Counts owned advanced teleports by shop ID.
	/// </summary>
	private static bool HasAdvanceTeleport()
	{
		bool has = (ItemBag.Instance.GetItemCountByShopID(SHOPITEM_TELEPORT) > 0);
		return has;
	}

	/// <summary>
	/// The artifact path needs three things: the player's hero record, the space_sword artifact
	/// equipped on it, and that artifact available in the city data. Without a hero record the
	/// answer is false.
	/// </summary>
	private static bool HasArtifactTeleport()
	{
		long spaceSwordId = PlayerData.inst.playerCityData.GetSpecificArtifact("space_sword");
		DB.HeroData heroData = DBManager.inst.DB_hero.Get(PlayerData.inst.uid);
        if (heroData != null)
        {
            return heroData.IsArtifactEquiped(spaceSwordId) && PlayerData.inst.playerCityData.HasAvailableArtifact(spaceSwordId);
        }
        return false;
	}

	/// <summary>
	/// Checks the item that matches the current alliance mode. Every other mode answers false.
	/// </summary>
	public bool HasAllianceTeleport()
	{
		switch (m_TeleportMode)
		{
		case TeleportMode.ALLIANCE_TELEPORT:
			return ItemBag.Instance.GetItemCount(ALLIANCE_TELEPORT) > 0;
		case TeleportMode.ALLIANCE_TELEPORT_PLUGIN:
			return ItemBag.Instance.GetItemCount(ALLIANCE_TELEPORT_PLUGIN) > 0;
		default:
			return false;
		}
	}

	private static bool HasKingdomTeleportBack()
	{
		bool has = (ItemBag.Instance.GetItemCountByShopID(KINGDOM_TELEPORT_BACK) > 0);
		return has;
	}
	
	public static bool HasFortressTeleport()
	{
		bool has = (ItemBag.Instance.GetItemCount(FORTRESS_TELEPORT) > 0);
		return has;
	}

	private static bool CanBuyAdvancedTeleport()
	{
		return ItemBag.Instance.CheckCanBuyShopItem(SHOPITEM_TELEPORT);
	}

	private static bool CanBuyKingdomTeleportBack()
	{
		return ItemBag.Instance.CheckCanBuyShopItem(KINGDOM_TELEPORT_BACK);
	}
	
	private static bool CanBuyFortressTeleport()
	{
		return ItemBag.Instance.CheckCanBuyShopItem(FORTRESS_TELEPORT);
	}
	
	/// <summary>
	/// Compares the player's currency with the pit teleport cost. Equal amounts count as
	/// affordable.
	/// </summary>
	public static bool CanBuyAdvancePitTeleport()
	{
		return PlayerData.inst.hostPlayer.Currency >= PitExplorePayload.Instance.PitTeleportCost;
	}
	
	/// <summary>
	/// World-space bounds of the Response collider as a Rect, with z dropped.
	/// </summary>
	private Rect CalculateRange()
	{
		return new Rect()
		{
			min = Response.bounds.min,
			max = Response.bounds.max
		};
	}

	/// <summary>
	/// Bounding rect of the current kingdom in world space, from tile (1,1) to tile (1279,2559) of
	/// m_InitialLocation's kingdom. The y bounds are taken crosswise: yMin comes from the second
	/// corner and yMax from the first.
	/// </summary>
	private Rect GetConstraint()
	{
		float currentScale = 0.01f;
		if(GameEngine.Instance)
			currentScale = GameEngine.Instance.tileMapScale;
		
		Coordinate mapMin = m_InitialLocation;
		mapMin.X = 1;
		mapMin.Y = 1;
		Vector3 worldMin = m_MapData.ConvertTileKXYToWorldPosition(mapMin);
		Coordinate mapMax = m_InitialLocation;
		mapMax.X = 1279;
		mapMax.Y = 2559;
		Vector3 worldMax = m_MapData.ConvertTileKXYToWorldPosition(mapMax);
		return new Rect()
		{
			xMin = worldMin.x,
			xMax = worldMax.x,
			yMin = worldMax.y,
			yMax = worldMin.y
		};
	}

	/// <summary>
	/// Clamps CityRoot's world x and y into GetConstraint's rect, so a drag cannot carry the
	/// preview off the kingdom map. z is left unchanged.
	/// </summary>
	private void ClampPosition()
	{
		Rect r = GetConstraint();
		Vector3 p = CityRoot.transform.position;
		p.x = Mathf.Clamp(p.x, r.min.x, r.max.x);
		p.y = Mathf.Clamp(p.y, r.min.y, r.max.y);
		CityRoot.transform.position = p;
	}

	/// <summary>
	/// Dispatches the confirmed top tile to the action for the current mode. ADVANCE_TELEPORT tries
	/// the artifact first, then an owned item, then buying one; KINGDOM_TELEPORT_BACK uses an owned
	/// item or buys one. The alliance war teleport and back modes ignore targetLocation and work
	/// from the city location. WORLD_TELEPORT and BEGINNER_TELEPORT have no case here.
	/// </summary>
	private void TakeAction(Coordinate targetLocation)
	{
		switch(m_TeleportMode)
		{
		case TeleportMode.ADVANCE_TELEPORT:
		{
			if(HasArtifactTeleport())
			{
				ArtifactTeleport(targetLocation);
			}
			else if(HasAdvanceTeleport())
			{
				AdvanceTeleport(targetLocation);
			}
			else
			{
				BuyAndAdvanceTeleport(targetLocation);
			}
		}
			break;
		case TeleportMode.KINGDOM_TELEPORT_BACK:
		{
			if(HasKingdomTeleportBack())
			{
				KingdomTeleportBack(targetLocation);
			}
			else
			{
				BuyAndKingdomTeleportBack(targetLocation);
			}
		}
			break;
		case TeleportMode.ALLIANCE_TELEPORT:
		case TeleportMode.ALLIANCE_TELEPORT_PLUGIN:
		{
			AllianceTeleport(targetLocation);
			break;
		}
		case TeleportMode.FORTRESS_TELEPORT:
		{
			FortressTeleport(targetLocation);
			break;
		}
		case TeleportMode.PLACE_FORTRESS:
		{
			PlaceFortressAt(targetLocation);
		}
			break;
		case TeleportMode.PLACE_WAREHOUSE:
		{
			PlaceWareHouseAt(targetLocation);
		}
			break;
		case TeleportMode.PLACE_HOSPITAL:
		{
			PlaceHospitalAt(targetLocation);
		}
			break;
		case TeleportMode.PLACE_VALHALLA:
		{
			PlaceValhallaAt(targetLocation);
		}
			break;
		case TeleportMode.PLACE_FARM:
		case TeleportMode.PLACE_SAWMILL:
		case TeleportMode.PLACE_MINE:
		case TeleportMode.PLACE_HOUSE:
		case TeleportMode.PLACE_PORTAL:
		{
			PlaceAllianceBuildingAt(targetLocation);
		}
			break;
		case TeleportMode.PLACE_DRAGON_ALTAR:
		{
			PlaceAllianceDragonAltar(targetLocation);
		}
			break;
		case TeleportMode.PLACE_WORLD_BOSS:
		{
			PlaceWorldBoss(targetLocation);
		}
			break;
		case TeleportMode.ADVANCE_PIT_TELEPORT:
		{
			AdvancePitTeleport(targetLocation);
		}
			break;
		case TeleportMode.ALLIANCE_WAR_TELEPORT:
		{
			AllianceWarTeleportAction();
		}
			break;
		case TeleportMode.ALLIANCE_WAR_ENTER_TELEPORT:
		{
			AllianceWarEnterTeleport(targetLocation);
		}
			break;
		case TeleportMode.ALLIANCE_WAR_BACK_TELEPORT:
		{
			AllianceWarBackTeleportAction();
		}
			break;
		}
	}

	/// <summary>
	/// Asks the war payload to enter the opponent alliance's war map at the tile's x and y; the
	/// kingdom is not sent. On success the game is marked for a lite restart.
	/// </summary>
	private void AllianceWarEnterTeleport(Coordinate targetLocation)
	{
		CanDestroy = true;
		AllianceWarPayload.Instance.Enter(PlayerData.inst.uid, AllianceWarPayload.Instance.CurOppAllianceId, targetLocation.X,  targetLocation.Y, (ret,data)=>{
			if (ret)
			{
				GameEngine.Instance.MarkRestartGame(GameEngine.LoadMode.Lite);
			}
		});
	}
	
	private void AllianceWarBackTeleport()
	{
		PVPSystem.Instance.Controller.AllianceWarBackTeleport();
	}

	/// <summary>
	/// Checks the four footprint tiles only to choose the popup text. The OK callback runs
	/// AllianceWarTeleport either way.
	/// </summary>
	private void AllianceWarTeleportAction()
	{
		Coordinate targetLocation = m_MapData.ConvertWorldCoordinateToKXY(m_T);
		Coordinate leftLocation = m_MapData.ConvertWorldCoordinateToKXY(m_L);
		Coordinate rightLocation = m_MapData.ConvertWorldCoordinateToKXY(m_R);
		Coordinate bottomLocation = m_MapData.ConvertWorldCoordinateToKXY(m_B);
		
		bool ret = ((CanTeleport(targetLocation) && CanTeleport(leftLocation)
		             && CanTeleport(rightLocation) && CanTeleport(bottomLocation)));

		MessageBoxWith1Button.Parameter parameter = new MessageBoxWith1Button.Parameter();
		parameter.Title = Utils.XLAT("id_uppercase_teleport");
		parameter.Content = Utils.XLAT(ret ? "teleport_adv_confirm" : "toast_alliance_warfare_location_unavailable");
		parameter.Okay = Utils.XLAT("id_uppercase_confirm");
		parameter.OkayCallback = delegate ()
		{

			AllianceWarTeleport();
		};
		
		UIManager.inst.OpenPopup("MessageBoxWith1Button", parameter);
	}

	private void AllianceWarBackTeleportAction()
	{
		AllianceWarTeleport();
	}

	/// <summary>
	/// Resets the PVP map's teleport state and picks a tile near the player's city, falling back to
	/// the tile at the city itself. If neither exists, no request is made. On reply, the shared
	/// callback runs first, then OnConfirm gets the chosen tile's location rather than the dragged
	/// top tile.
	/// </summary>
	private void AllianceWarTeleport()
	{
		CanDestroy = true;
		PVPSystem.Instance.Map.ResetTeleport();
		TileData now = PVPMapData.MapData.GetNearEmptyTileForCity(PlayerData.inst.playerCityData.cityLocation);
		if ( now == null )
			now = PVPMapData.MapData.GetReferenceAt(PlayerData.inst.playerCityData.cityLocation);

		if (now!=null)
		{
			TeleportManager.Instance.AllianceWarTeleport(
				(ret, data) =>
				{
					OnTeleportCallback(ret, data);
					if (OnConfirm != null)
					{
						OnConfirm.Invoke(now.Location);
					}
				});
		}
	}

	/// <summary>
	/// Sends the pit teleport with x and y only. OnPitTeleportCallback handles the reply.
	/// </summary>
	private void AdvancePitTeleport(Coordinate targetLocation)
	{
		MessageHub.inst.GetPortByAction("Abyss:teleport").SendRequest(Utils.Hash
		                                  (
		                                      "x", targetLocation.X,
		                         			  "y", targetLocation.Y
		                                   ), OnPitTeleportCallback);
	}

	private ItemStaticInfo GetAllianceTeleportItemInfo()
	{
		switch (m_TeleportMode)
		{
		case TeleportMode.ALLIANCE_TELEPORT:
			return ConfigManager.inst.DB_Items.GetItem(ALLIANCE_TELEPORT);
		case TeleportMode.ALLIANCE_TELEPORT_PLUGIN:
			return ConfigManager.inst.DB_Items.GetItem(ALLIANCE_TELEPORT_PLUGIN);
		default:
			return null;
		}
	}
	
	/// <summary>
	/// Uses the alliance item for the current mode, with the target passed as kingdom_id, map_x and
	/// map_y. If the item config is missing, nothing is sent.
	/// </summary>
	private void AllianceTeleport(Coordinate targetLocation)
	{
		Hashtable hash = new Hashtable();
		hash["kingdom_id"] = targetLocation.K;
		hash["map_x"] = targetLocation.X;
		hash["map_y"] = targetLocation.Y;
		
		ItemStaticInfo info = GetAllianceTeleportItemInfo();
		if (info != null)
		{
			ItemBag.Instance.UseItem(info.ID, hash, OnTeleportCallback);
		}
	}
	
	private void FortressTeleport(Coordinate targetLocation)
	{
		Hashtable hash = new Hashtable();
		hash["kingdom_id"] = targetLocation.K;
		hash["map_x"] = targetLocation.X;
		hash["map_y"] = targetLocation.Y;
		
		ItemBag.Instance.UseItem(FORTRESS_TELEPORT, hash, OnTeleportCallback);
	}

	/// <summary>
	/// Shows a confirmation popup first. The owned item is consumed by shop ID only when the player
	/// presses OK.
	/// </summary>
	private void AdvanceTeleport(Coordinate targetLocation)
	{
		MessageBoxWith1Button.Parameter parameter = new MessageBoxWith1Button.Parameter();
		parameter.Title = ScriptLocalization.Get("id_uppercase_teleport", true);
		parameter.Content = ScriptLocalization.Get("teleport_adv_confirm", true);
		parameter.Okay = ScriptLocalization.Get("id_uppercase_confirm", true);
		parameter.OkayCallback = delegate()
		{
			Hashtable hash = new Hashtable();
			hash["kingdom_id"] = targetLocation.K;
			hash["map_x"] = targetLocation.X;
			hash["map_y"] = targetLocation.Y;
			
			ItemBag.Instance.UseItemByShopItemID(SHOPITEM_TELEPORT, hash, OnTeleportCallback);
		};

		UIManager.inst.OpenPopup("MessageBoxWith1Button", parameter);
	}
	/// <summary>
	/// Casts the artifact skill after confirmation. Here the kingdom goes under world_id rather
	/// than kingdom_id, together with the player uid and the artifact ID.
	/// </summary>
	private void ArtifactTeleport(Coordinate targetLocation)
	{
		MessageBoxWith1Button.Parameter parameter = new MessageBoxWith1Button.Parameter();
		parameter.Title = ScriptLocalization.Get("id_uppercase_teleport", true);
		parameter.Content = ScriptLocalization.Get("teleport_adv_confirm", true);
		parameter.Okay = ScriptLocalization.Get("id_uppercase_confirm", true);
		parameter.OkayCallback = delegate()
		{
			Hashtable hash = new Hashtable();
			hash["world_id"] = targetLocation.K;
			hash["map_x"] = targetLocation.X;
			hash["map_y"] = targetLocation.Y;
			hash["uid"] = PlayerData.inst.uid;
			hash["artifact_id"] = PlayerData.inst.playerCityData.GetSpecificArtifact("space_sword");
			RequestManager.inst.SendRequest("Artifact:castSkill", hash, delegate(bool ret, object data)
			                    {
				OnTeleportCallback(ret, data);
			}, true);
		};
		
		UIManager.inst.OpenPopup("MessageBoxWith1Button", parameter);
	}

	/// <summary>
	/// Uses an owned return teleport after confirmation. Its reply goes to
	/// OnKingdomTeleportCallback, which restarts the game on success.
	/// </summary>
	private void KingdomTeleportBack(Coordinate targetLocation)
	{
		MessageBoxWith1Button.Parameter parameter = new MessageBoxWith1Button.Parameter();
		parameter.Title = ScriptLocalization.Get("id_uppercase_teleport", true);
		parameter.Content = ScriptLocalization.Get("teleport_adv_confirm", true);
		parameter.Okay = ScriptLocalization.Get("id_uppercase_confirm", true);
		parameter.OkayCallback = delegate()
		{
			Hashtable hash = new Hashtable();
			hash["kingdom_id"] = targetLocation.K;
			hash["map_x"] = targetLocation.X;
			hash["map_y"] = targetLocation.Y;
			
			ItemBag.Instance.UseItemByShopItemID(KINGDOM_TELEPORT_BACK, hash, OnKingdomTeleportCallback);
		};
		
		UIManager.inst.OpenPopup("MessageBoxWith1Button", parameter);
	}
	
	/// <summary>
	/// Needs the building config for m_AllianceBuildingID to name the building in the popup;
	/// without it nothing happens. OK sends k, x, y and config_id.
	/// </summary>
	private void PlaceFortressAt(Coordinate targetLocation)
	{
		AllianceBuildingStaticInfo info = ConfigManager.inst.DB_AllianceBuildings.Get(m_AllianceBuildingID);
		if (info == null)
		{
			return;
		}

		string name = ScriptLocalization.Get(info.BuildName, true);
		string text = string.Format(ScriptLocalization.Get("alliance_buildings_confirm_placement_description", true), name);
		MessageBoxWith1Button.Parameter parameter = new MessageBoxWith1Button.Parameter();
		parameter.Title = ScriptLocalization.Get("id_uppercase_confirm", true);
		parameter.Content = text;
		parameter.Okay = ScriptLocalization.Get("id_uppercase_confirm", true);
		parameter.OkayCallback = delegate()
		{
			Hashtable hash = new Hashtable();
			hash["k"] = targetLocation.K;
			hash["x"] = targetLocation.X;
			hash["y"] = targetLocation.Y;
			hash["config_id"] = m_AllianceBuildingID;
			
			MessageHub.inst.GetPortByAction("Map:placeAllianceFortress").SendRequest(hash, OnTeleportCallback, true);
		};
		UIManager.inst.OpenPopup("MessageBoxWith1Button", parameter);
	}
	
	/// <summary>
	/// Shared new-placement path for alliance buildings. The warehouse, hospital and valhalla paths
	/// also fall back to it when no building of their kind exists yet.
	/// </summary>
	private void PlaceAllianceBuildingAt(Coordinate targetLocation)
	{
		AllianceBuildingStaticInfo info = ConfigManager.inst.DB_AllianceBuildings.Get(m_AllianceBuildingID);
		if (info == null)
		{
			return;
		}

		string name = ScriptLocalization.Get(info.BuildName, true);
		string text = string.Format(ScriptLocalization.Get("alliance_buildings_confirm_placement_description", true), name);
		MessageBoxWith1Button.Parameter parameter = new MessageBoxWith1Button.Parameter();
		parameter.Title = ScriptLocalization.Get("id_uppercase_confirm", true);
		parameter.Content = text;
		parameter.Okay = ScriptLocalization.Get("id_uppercase_confirm", true);
		parameter.OkayCallback = delegate()
		{
			Hashtable data = new Hashtable();
			data["k"] = targetLocation.K;
			data["x"] = targetLocation.X;
			data["y"] = targetLocation.Y;
			data["config_id"] = m_AllianceBuildingID;
			MessageHub.inst.GetPortByAction("map:placeAllianceBuilding").SendRequest(data, OnTeleportCallback, true);
		};
		UIManager.inst.OpenPopup("MessageBoxWith1Button", parameter);
	}

	/// <summary>
	/// With no warehouse yet, a new one is placed. A warehouse with ClearAway not 0 is moved with
	/// map:replaceAllianceBuilding, passing its ID as building_id. A warehouse with ClearAway 0
	/// leads to no popup and no request.
	/// </summary>
	private void PlaceWareHouseAt(Coordinate targetLocation)
	{
		AllianceWareHouseData data = DBManager.inst.DB_AllianceWarehouse.GetMyWarehouseData();
		if(data == null)
		{
			PlaceAllianceBuildingAt(targetLocation);
		}
		else if(data.ClearAway != 0)
		{
			AllianceBuildingStaticInfo info = ConfigManager.inst.DB_AllianceBuildings.Get(m_AllianceBuildingID);
			if (info == null)
			{
				return;
			}
			
			string name = ScriptLocalization.Get(info.BuildName, true);
			string text = string.Format(ScriptLocalization.Get("alliance_buildings_confirm_placement_description", true), name);
			MessageBoxWith1Button.Parameter parameter = new MessageBoxWith1Button.Parameter();
			parameter.Title = ScriptLocalization.Get("id_uppercase_confirm", true);
			parameter.Content = text;
			parameter.Okay = ScriptLocalization.Get("id_uppercase_confirm", true);
			parameter.OkayCallback = delegate()
			{
				Hashtable hash = new Hashtable();
				hash["k"] = targetLocation.K;
				hash["x"] = targetLocation.X;
				hash["y"] = targetLocation.Y;
				hash["building_id"] = data.WarehouseId;
				hash["config_id"] = m_AllianceBuildingID;
				MessageHub.inst.GetPortByAction("map:replaceAllianceBuilding").SendRequest(hash, OnTeleportCallback, true);
			};
			UIManager.inst.OpenPopup("MessageBoxWith1Button", parameter);	
		}
	}
	
	/// <summary>
	/// Same three cases as the warehouse, using the hospital record's BuildingID.
	/// </summary>
	private void PlaceHospitalAt(Coordinate targetLocation)
	{
		AllianceHospitalData data = DBManager.inst.DB_AllianceHospital.GetMyHospitalData();
		if(data == null)
		{
			PlaceAllianceBuildingAt(targetLocation);
		}
		else if(data.ClearAway != 0)
		{
			AllianceBuildingStaticInfo info = ConfigManager.inst.DB_AllianceBuildings.Get(m_AllianceBuildingID);
			if (info == null)
			{
				return;
			}
			
			string name = ScriptLocalization.Get(info.BuildName, true);
			string text = string.Format(ScriptLocalization.Get("alliance_buildings_confirm_placement_description", true), name);
			MessageBoxWith1Button.Parameter parameter = new MessageBoxWith1Button.Parameter();
			parameter.Title = ScriptLocalization.Get("id_uppercase_confirm", true);
			parameter.Content = text;
			parameter.Okay = ScriptLocalization.Get("id_uppercase_confirm", true);
			parameter.OkayCallback = delegate()
			{
				Hashtable hash = new Hashtable();
				hash["k"] = targetLocation.K;
				hash["x"] = targetLocation.X;
				hash["y"] = targetLocation.Y;
				hash["building_id"] = data.BuildingID;
				hash["config_id"] = m_AllianceBuildingID;
				MessageHub.inst.GetPortByAction("map:replaceAllianceBuilding").SendRequest(hash, OnTeleportCallback, true);
			};
			UIManager.inst.OpenPopup("MessageBoxWith1Button", parameter);	
		}
	}
	
	/// <summary>
	/// Same three cases again, for valhalla.
	/// </summary>
	private void PlaceValhallaAt(Coordinate targetLocation)
	{
		AllianceValhallaData data = DBManager.inst.DB_AllianceValhalla.GetMyValhallaData();
		if(data == null)
		{
			PlaceAllianceBuildingAt(targetLocation);
		}
		else if(data.ClearAway != 0)
		{
			AllianceBuildingStaticInfo info = ConfigManager.inst.DB_AllianceBuildings.Get(m_AllianceBuildingID);
			if (info == null)
			{
				return;
			}
			
			string name = ScriptLocalization.Get(info.BuildName, true);
			string text = string.Format(ScriptLocalization.Get("alliance_buildings_confirm_placement_description", true), name);
			MessageBoxWith1Button.Parameter parameter = new MessageBoxWith1Button.Parameter();
			parameter.Title = ScriptLocalization.Get("id_uppercase_confirm", true);
			parameter.Content = text;
			parameter.Okay = ScriptLocalization.Get("id_uppercase_confirm", true);
			parameter.OkayCallback = delegate()
			{
				Hashtable hash = new Hashtable();
				hash["k"] = targetLocation.K;
				hash["x"] = targetLocation.X;
				hash["y"] = targetLocation.Y;
				hash["building_id"] = data.BuildingID;
				hash["config_id"] = m_AllianceBuildingID;
				MessageHub.inst.GetPortByAction("map:replaceAllianceBuilding").SendRequest(hash, OnTeleportCallback, true);
			};
			UIManager.inst.OpenPopup("MessageBoxWith1Button", parameter);	
		}
	}

	/// <summary>
	/// Dragon altar placement uses the map:placeAllianceTemple action with the same k, x, y and
	/// config_id fields.
	/// </summary>
	private void PlaceAllianceDragonAltar(Coordinate targetLocation)
	{
		AllianceBuildingStaticInfo info = ConfigManager.inst.DB_AllianceBuildings.Get(m_AllianceBuildingID);
		if (info == null)
		{
			return;
		}

		string name = ScriptLocalization.Get(info.BuildName, true);
		string text = string.Format(ScriptLocalization.Get("alliance_buildings_confirm_placement_description", true), name);
		MessageBoxWith1Button.Parameter parameter = new MessageBoxWith1Button.Parameter();
		parameter.Title = ScriptLocalization.Get("id_uppercase_confirm", true);
		parameter.Content = text;
		parameter.Okay = ScriptLocalization.Get("id_uppercase_confirm", true);
		parameter.OkayCallback = delegate()
		{
			Hashtable data = new Hashtable();
			data["k"] = targetLocation.K;
			data["x"] = targetLocation.X;
			data["y"] = targetLocation.Y;
			data["config_id"] = m_AllianceBuildingID;
			MessageHub.inst.GetPortByAction("map:placeAllianceTemple").SendRequest(data, OnTeleportCallback, true);
		};
		UIManager.inst.OpenPopup("MessageBoxWith1Button", parameter);
	}
	
	/// <summary>
	/// In this mode m_AllianceBuildingID is an item ID, and the item's Param1 selects the world
	/// boss whose localized name fills the popup. The request passes null as its callback, so
	/// OnTeleportCallback does not run for it and CanDestroy is left unchanged.
	/// </summary>
	private void PlaceWorldBoss(Coordinate targetLocation)
	{
		ItemStaticInfo item = ConfigManager.inst.DB_Items.GetItem(m_AllianceBuildingID);
		if (item == null)
		{
			return;
		}
		
		WorldBossStaticInfo info = ConfigManager.inst.DB_WorldBoss.GetData(item.Param1);
		if (info == null)
		{
			return;
		}
		
		// The popup text gets the boss name under the parameter key 0.
		Dictionary<string, string> dictionary = new Dictionary<string, string>(){ { "0", info.LocalName } };
		string text = ScriptLocalization.GetWithPara("alliance_fort_confirm_placement_description", dictionary, true);
		MessageBoxWith1Button.Parameter parameter = new MessageBoxWith1Button.Parameter();
		parameter.Title = ScriptLocalization.Get("id_uppercase_confirm", true);
		parameter.Content = text;
		parameter.Okay = ScriptLocalization.Get("id_uppercase_confirm", true);
		parameter.OkayCallback = delegate()
		{
			Hashtable hashtable = new Hashtable();
			hashtable.Add("k", targetLocation.K);
			hashtable.Add("x", targetLocation.X);
			hashtable.Add("y", targetLocation.Y);
			hashtable.Add("city_id", PlayerData.inst.cityId);
			hashtable.Add("amount", 1);
			hashtable.Add("item_id", m_AllianceBuildingID);
			RequestManager.inst.SendRequest("Map:placeFestivalBoss", hashtable, null, true);
		};
		UIManager.inst.OpenPopup("MessageBoxWith1Button", parameter);
	}
	
	/// <summary>
	/// A foreigner who has joined the current alliance war cannot buy a teleport into another
	/// kingdom; a 3-second toast is shown instead of the purchase. Otherwise a gold popup shows the
	/// shop price and, on confirm, buys and uses the item in one request.
	/// </summary>
	private void BuyAndAdvanceTeleport(Coordinate targetLocation)
	{
		if (PlayerData.inst.userData.IsForeigner && AllianceWarPayload.Instance.IsPlayerCurrentJoined() && PlayerData.inst.userData.current_world_id != targetLocation.K)
		{
			UIManager.inst.toast.Show(Utils.XLAT("exception_1400040"), null, 3f, true);
			return;
		}

		int num = ItemBag.Instance.GetShopItemPrice(SHOPITEM_TELEPORT);

		GoldConsumePopup.Parameter parameter = new GoldConsumePopup.Parameter();
		parameter.goldNum = num;
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		dictionary["num"] = num.ToString();
		parameter.description = ScriptLocalization.GetWithPara("confirm_gold_spend_advanced_teleport_desc", dictionary, true);
		parameter.confirmButtonClickEvent = delegate()
		{
			Hashtable hash = new Hashtable();
			hash["kingdom_id"] = targetLocation.K;
			hash["map_x"] = targetLocation.X;
			hash["map_y"] = targetLocation.Y;
			
			ItemBag.Instance.BuyAndUseShopItem(SHOPITEM_TELEPORT, hash, OnTeleportCallback);
		};
		UIManager.inst.OpenPopup("GoldConsumePopup", parameter);
	}
	
	/// <summary>
	/// Same guard and gold popup as BuyAndAdvanceTeleport, but for the return item, with replies
	/// going to OnKingdomTeleportCallback.
	/// </summary>
	private void BuyAndKingdomTeleportBack(Coordinate targetLocation)
	{
		if (PlayerData.inst.userData.IsForeigner && AllianceWarPayload.Instance.IsPlayerCurrentJoined() && PlayerData.inst.userData.current_world_id != targetLocation.K)
		{
			UIManager.inst.toast.Show(Utils.XLAT("exception_1400040"), null, 3f, true);
			return;
		}
		
		int num = ItemBag.Instance.GetShopItemPrice(KINGDOM_TELEPORT_BACK);

		GoldConsumePopup.Parameter parameter = new GoldConsumePopup.Parameter();
		parameter.goldNum = num;
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		dictionary["num"] = num.ToString();
		// Reuses the advanced teleport wording, filled with the return item's price.
		parameter.description = ScriptLocalization.GetWithPara("confirm_gold_spend_advanced_teleport_desc", dictionary, true);
		parameter.confirmButtonClickEvent = delegate()
		{
			Hashtable hash = new Hashtable();
			hash["kingdom_id"] = targetLocation.K;
			hash["map_x"] = targetLocation.X;
			hash["map_y"] = targetLocation.Y;
			
			ItemBag.Instance.BuyAndUseShopItem(KINGDOM_TELEPORT_BACK, hash, OnKingdomTeleportCallback);
		};
		UIManager.inst.OpenPopup("GoldConsumePopup", parameter);
	}

	/// <summary>
	/// A reply whose payload is not a Hashtable returns before ret is read. Otherwise, success
	/// marks a lite restart, and failure with error 1400040 refreshes the map block around the
	/// current top tile.
	/// </summary>
	private void OnKingdomTeleportCallback(bool ret, object orgData)
	{
		Hashtable data = orgData as Hashtable;
		if (data == null)
			return;
		if (ret)
		{
			GameEngine.Instance.MarkRestartGame(GameEngine.LoadMode.Lite);
		}
		else
		{
			if (data.ContainsKey("errno"))
			{
				int errno = 0;
				int.TryParse(data["errno"].ToString(), out errno);
				switch (errno)
				{
				case 1400040:
					Coordinate targetLocation = m_MapData.ConvertWorldCoordinateToKXY(m_T);
					Utils.RefreshBlock(targetLocation, null);
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Shared reply handler for most requests. CanDestroy is set before anything else, so it is
	/// released even when the reply has no Hashtable. For error code 1400040, the block is
	/// refreshed at the top tile as it is when the reply arrives, not when the request was sent.
	/// </summary>
	private void OnTeleportCallback(bool ret, object orgData)
	{
		this.CanDestroy = true;
		Hashtable data = orgData as Hashtable;
		if (data == null)
			return;

		if (data.ContainsKey("errno"))
		{
			int errno = 0;
			int.TryParse(data["errno"].ToString(), out errno);
			switch (errno)
			{
			case 1400040:
                Coordinate targetLocation = m_MapData.ConvertWorldCoordinateToKXY(m_T);
				Utils.RefreshBlock(targetLocation, null);
				break;
			}
		}
	}
	
	/// <summary>
	/// Handles errors like OnTeleportCallback but leaves CanDestroy alone. It also stores the
	/// server's teleport count in the pit payload when present; a value that cannot be parsed
	/// stores 0.
	/// </summary>
	private void OnPitTeleportCallback(bool ret, object orgData)
	{
		Hashtable data = orgData as Hashtable;
		if (data == null)
			return;
		
		if (data.ContainsKey("errno"))
		{
			int errno = 0;
			int.TryParse(data["errno"].ToString(), out errno);
			switch (errno)
			{
			case 1400040:
				Coordinate targetLocation = m_MapData.ConvertWorldCoordinateToKXY(m_T);
				Utils.RefreshBlock(targetLocation, null);
				break;
			}
		}
		
		if (data.ContainsKey("teleport"))
		{
			long teleport = 0;
			long.TryParse(data["teleport"].ToString(), out teleport);
			PitExplorePayload.Instance.PitTeleportTimes = teleport;
		}
	}
	/// <summary>
	/// Spawns the boss preview under m_Parent, then reparents it to this root with a zero local
	/// transform, so it moves with the snapped root rather than with CityRoot. The model loads
	/// asynchronously, and OnMonsterLoad receives the spawned root as its data. A missing item or
	/// boss config spawns nothing.
	/// </summary>
	private void GenerateWorldBoss()
	{
		ItemStaticInfo item = ConfigManager.inst.DB_Items.GetItem(m_AllianceBuildingID);
		if (item == null)
		{
			return;
		}
		
		WorldBossStaticInfo info = ConfigManager.inst.DB_WorldBoss.GetData(item.Param1);
		if (info == null)
		{
			return;
		}
		
		GameObject monster = PrefabManagerEx.Instance.Spawn("WORLD_BOSS", m_Parent);
		if (monster)
		{
			monster.transform.parent = transform;
			monster.transform.localPosition = Vector3.zero;
			monster.transform.localRotation = Quaternion.identity;
			monster.transform.localScale = Vector3.one;
			
			
			// Takes the first PVEMonsterTile in the hierarchy, inactive ones included, so the
			// prefab must contain at least one.
			PVEMonsterTile tile = monster.GetComponentsInChildren<PVEMonsterTile>(true)[0];
			
			tile.CreateModel(info.Type, OnMonsterLoad, monster);

		}
	}

	/// <summary>
	/// Moves every renderer of the loaded boss into the HUD sorting layer above the map and puts
	/// the whole hierarchy on the TeleportUI layer. SpriteRenderer derives from Renderer, so
	/// sprites are shifted by both loops: 201 plus 200.
	/// </summary>
	private void OnMonsterLoad(GameObject o, object data)
	{
		GameObject go = data as GameObject;
		List<Renderer> renderers = new List<Renderer>();
		go.GetComponentsInChildren(true, renderers);
		int rendererCount = renderers.Count;
		for (int i = 0; i < rendererCount; i++)
		{
			renderers[i].sortingOrder += 201;//HUD_Layer is 200.
			renderers[i].sortingLayerName = "HUD";
		}
		List<SpriteRenderer> ret = new List<SpriteRenderer>();
		go.GetComponentsInChildren(true, ret);
		int spriteCount = ret.Count;
		for (int j = 0; j < spriteCount; j++)
		{
			ret[j].sortingOrder += 200;//HUD_Layer is 200.
			ret[j].sortingLayerName = "HUD";
		}

		int layer = LayerMask.NameToLayer("TeleportUI");
		NGUITools.SetLayer(go, layer);
	}
	
	/// <summary>
	/// Spawns the preview model for the mode. City modes pick a city prefab from the CityData's
	/// stronghold level, and each PLACE_ mode spawns its alliance building prefab and resets its
	/// controller. UpdateOrder then moves the model under CityRoot and into the HUD layer.
	/// </summary>
	private void GenerateBuilding(object data)
	{
		if (m_TeleportMode == TeleportMode.PLACE_WORLD_BOSS)
		{
			GenerateWorldBoss();
		}
		else
		{
			_buildingGameObject = null;
			switch (m_TeleportMode)
			{
			case TeleportMode.ADVANCE_TELEPORT:
			case TeleportMode.ALLIANCE_TELEPORT:
			case TeleportMode.ALLIANCE_TELEPORT_PLUGIN:
			case TeleportMode.BEGINNER_TELEPORT:
			case TeleportMode.WORLD_TELEPORT:
			case TeleportMode.KINGDOM_TELEPORT_BACK:
			case TeleportMode.FORTRESS_TELEPORT:
			case TeleportMode.ADVANCE_PIT_TELEPORT:
			case TeleportMode.ALLIANCE_WAR_ENTER_TELEPORT:
			case TeleportMode.ALLIANCE_WAR_TELEPORT:
			case TeleportMode.ALLIANCE_WAR_BACK_TELEPORT:
				{
                    CityData cityData = data as CityData;
					if (cityData != null)
					{
						// The level is clamped into the prefab array: level 1 gives index 0, level
						// 0 also gives 0, and any level past the array length gives the last
						// prefab.
						long index = Math.Min(Math.Max(0, cityData.buildings.level_stronghold - 1), MapUtils.CityPrefabNames.Length - 1);
						
						_buildingGameObject = PrefabManagerEx.Instance.Spawn(MapUtils.CityPrefabNames[index], m_Parent);

						
						// Any non-empty decoration returns before UpdateOrder. In that case the
						// model is reparented and sorted only once the decoration VFX reports back
						// and Update sees _zOrderDirty.
						if (!string.IsNullOrEmpty(cityData.decoration))
					    {
                            CityDecorationVFX vfx = _buildingGameObject.GetComponent<CityDecorationVFX>();
                            if (vfx)
                            {
                                vfx.UpdateUI(cityData.decoration, cityData.level, () =>
                                {
                                    _zOrderDirty = true;
                                });
                            }
                            return;
					    }
					}
				}
				break;
			case TeleportMode.PLACE_FORTRESS:
				{
					_buildingGameObject = PrefabManagerEx.Instance.Spawn(MapUtils.GetAllianceBuildingPrefab(0), m_Parent);
					AllianceFortressController fortress = _buildingGameObject.GetComponent<AllianceFortressController>();
					fortress.Reset();
				}
				break;
			case TeleportMode.PLACE_WAREHOUSE:
				{
					_buildingGameObject = PrefabManagerEx.Instance.Spawn(MapUtils.GetAllianceBuildingPrefab(2), m_Parent);
					AllianceStoreHouseController storeHouse = _buildingGameObject.GetComponent<AllianceStoreHouseController>();
					storeHouse.Reset();
				}
				break;
			case TeleportMode.PLACE_FARM:
				{
					_buildingGameObject = PrefabManagerEx.Instance.Spawn(MapUtils.GetAllianceBuildingPrefab(3), m_Parent);
					AllianceSuperMineController mine = _buildingGameObject.GetComponent<AllianceSuperMineController>();
					mine.Reset();
				}
				break;
			case TeleportMode.PLACE_SAWMILL:
				{
					_buildingGameObject = PrefabManagerEx.Instance.Spawn(MapUtils.GetAllianceBuildingPrefab(4), m_Parent);
					AllianceSuperMineController mine = _buildingGameObject.GetComponent<AllianceSuperMineController>();
					mine.Reset();
				}
				break;
			case TeleportMode.PLACE_MINE:
				{
					_buildingGameObject = PrefabManagerEx.Instance.Spawn(MapUtils.GetAllianceBuildingPrefab(5), m_Parent);
					AllianceSuperMineController mine = _buildingGameObject.GetComponent<AllianceSuperMineController>();
					mine.Reset();
				}
				break;
			case TeleportMode.PLACE_HOUSE:
				{
					_buildingGameObject = PrefabManagerEx.Instance.Spawn(MapUtils.GetAllianceBuildingPrefab(6), m_Parent);
					AllianceSuperMineController mine = _buildingGameObject.GetComponent<AllianceSuperMineController>();
					mine.Reset();
				}
				break;
			case TeleportMode.PLACE_PORTAL:
				{
					_buildingGameObject = PrefabManagerEx.Instance.Spawn(MapUtils.GetAllianceBuildingPrefab(7), m_Parent);
					AlliancePortalController helipad = _buildingGameObject.GetComponent<AlliancePortalController>();
					helipad.Reset();
				}
				break;
			case TeleportMode.PLACE_HOSPITAL:
				{
					_buildingGameObject = PrefabManagerEx.Instance.Spawn(MapUtils.GetAllianceBuildingPrefab(8), m_Parent);
					AllianceHospitalController hospital = _buildingGameObject.GetComponent<AllianceHospitalController>();
					hospital.Reset();
				}
				break;
			case TeleportMode.PLACE_VALHALLA:
			{
				string prefab = MapUtils.GetAllianceBuildingPrefab(10);
				_buildingGameObject = PrefabManagerEx.Instance.Spawn(prefab, m_Parent);
				AllianceValhallaController valhallData = _buildingGameObject.GetComponent<AllianceValhallaController>();
				valhallData.Reset();
			}
				break;
			case TeleportMode.PLACE_DRAGON_ALTAR:
				{
					_buildingGameObject = PrefabManagerEx.Instance.Spawn(MapUtils.GetAllianceBuildingPrefab(9), m_Parent);
					AllianceDragonAltarController altar = _buildingGameObject.GetComponent<AllianceDragonAltarController>();
					altar.Reset();
				}
				break;
			default:
					break;
			}
			UpdateOrder();
		}
	}
	
	/// <summary>
	/// Attaches the model under CityRoot with a zero local transform so it follows the drag. It
	/// then lifts the model's sprites into the HUD sorting layer and sets the TeleportUI layer on
	/// the whole hierarchy.
	/// </summary>
	private void UpdateOrder()
	{
		if (_buildingGameObject)
		{
			_buildingGameObject.transform.parent = CityRoot.transform;
			_buildingGameObject.transform.localPosition = Vector3.zero;
			_buildingGameObject.transform.localRotation = Quaternion.identity;
			_buildingGameObject.transform.localScale = Vector3.one;

			List<SpriteRenderer> ret = new List<SpriteRenderer>();
			_buildingGameObject.GetComponentsInChildren(true, ret);
			int spriteCount = ret.Count;
			for (int j = 0; j < spriteCount; j++)
			{
				ret[j].sortingOrder += 200;//HUD_Layer is 200.
				ret[j].sortingLayerName = "HUD";
			}

			int layer = LayerMask.NameToLayer("TeleportUI");
			NGUITools.SetLayer(_buildingGameObject, layer);
		}

	}

	/// <summary>
	/// Registers a route to the decoration prefab under Prefab/Decoration, spawns it under
	/// CityRoot, and gives it the same HUD sorting and TeleportUI layer as the building model. An
	/// empty name does nothing.
	/// </summary>
	private void loadDecorationAsset(string decoration)
	{
		if (!string.IsNullOrEmpty(decoration))
		{
			PrefabManagerEx.Instance.AddRouteMapping(decoration, "Prefab/Decoration/" + decoration);
			GameObject go = PrefabManagerEx.Instance.Spawn(decoration, CityRoot.transform);
			if (go && CityRoot)
			{
				NGUITools.SetLayer(go, CityRoot.transform.gameObject.layer);
				go.transform.parent = CityRoot.transform;
				go.transform.localPosition = Vector3.zero;
				go.transform.localRotation = Quaternion.identity;
				go.transform.localScale = Vector3.one;
				List<SpriteRenderer> ret = new List<SpriteRenderer>();
				go.GetComponentsInChildren(true, ret);
				int spriteCount = ret.Count;
				for (int j = 0; j < spriteCount; j++)
				{
					ret[j].sortingOrder += 200;//HUD_Layer is 200.
					ret[j].sortingLayerName = "HUD";
				}

				int layer = LayerMask.NameToLayer("TeleportUI");
				NGUITools.SetLayer(go, layer);
			}
		}
	}
	
	/// <summary>
	/// Called when the cancel button is pressed.
	/// </summary>
	public delegate void OnCancelCallback();
	/// <summary>
	/// Receives the kingdom coordinate chosen on confirm.
	/// </summary>
	public delegate void OnConfirmCallback(Coordinate target);
}
