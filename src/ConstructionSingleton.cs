using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;

/// <summary>
/// Builds the castle: rooms bought from their buttons and walls drawn in the Build view. It holds
/// the room and piece prefabs the scene sets, the castle's root, the room HUD prefabs, and checks
/// the throne room's limits, the builders and the costs.
/// Walls are drawn by a pointer drag on the build area (BeginDraw/Draw/EndDraw, wired as
/// EventTrigger callbacks) or in world positions (StartWall/MoveWall/FinishWall, DrawWall).
/// </summary>
public class ConstructionSingleton : MonoBehaviour
{
    public List<BuildingPiece> roomPrefabs = new List<BuildingPiece>();
    public List<ConstructionPiece> piecePrefabs = new List<ConstructionPiece>();
    public Transform castleRoot;

    public UIRoomHud roomHudPrefab;
    public UIRoomOutlineHud roomOutlineHudPrefab;
    public Transform roomHudRoot;

    public ConstructionPiece.PieceType selectedPieceType;

    /// <summary>
    /// Optional line showing the wall being drawn.
    /// </summary>
    public LineRenderer wallPreview;

    /// <summary>
    /// The longest piece a model exists for.
    /// </summary>
    public float maxPieceLength = 8f;

    /// <summary>
    /// Why the last wall was refused, empty when it was drawn.
    /// </summary>
    public string lastWallError = string.Empty;

    static ConstructionSingleton singleton;

    private Vector3? wallStart;

    void Awake()
    {
        singleton = this;
    }

    void OnDestroy()
    {
        if (singleton == this) {
            singleton = null;
        }
    }

    public static ConstructionSingleton GetSingleton()
    {
        return singleton;
    }

    public GameObject GetRoomPrefab(BuildingPiece.BuildingType type)
    {
        foreach (BuildingPiece prefab in roomPrefabs) {
            if (prefab != null && prefab.type == type) {
                return prefab.gameObject;
            }
        }
        return null;
    }

    public GameObject GetPiecePrefab(ConstructionPiece.PieceType type)
    {
        foreach (ConstructionPiece prefab in piecePrefabs) {
            if (prefab != null && prefab.type == type) {
                return prefab.gameObject;
            }
        }
        return null;
    }

    #region Rooms

    /// <summary>
    /// How many rooms of the type stand, and how many the throne room's level allows.
    /// </summary>
    public KeyValuePair<int, int> GetBuildingCountAndLimit(BuildingPiece.BuildingType type)
    {
        int count = 0;
        foreach (BuildingPiece building in BuildingPiece.GetAllBuildings()) {
            if (building.type == type) {
                count++;
            }
        }
        int limit = Configurations.GetSingleton().GetAllowedBuildingsAmount(
            BuildingPiece.BuildingType.THRONE_ROOM, BuildingPiece.GetThroneRoomLevel(), type);
        return new KeyValuePair<int, int>(count, limit);
    }

    /// <summary>
    /// The highest level the throne room's level allows for the type, at most its last level.
    /// </summary>
    public int GetBuildingLevelLimit(BuildingPiece.BuildingType type)
    {
        int limit = Configurations.GetSingleton().GetAllowedBuildingsLevel(
            BuildingPiece.BuildingType.THRONE_ROOM, BuildingPiece.GetThroneRoomLevel(), type);
        return Mathf.Min(limit, Configurations.GetSingleton().MaxLevel(type));
    }

    public ConstructionManager.BuildingErrorCodes CanIBuild(BuildingPiece.BuildingType type)
    {
        if (GetRoomPrefab(type) == null) {
            return ConstructionManager.BuildingErrorCodes.NoPrefab;
        }
        if (GetBuildingLevelLimit(type) < 1) {
            return ConstructionManager.BuildingErrorCodes.NotAllowed;
        }
        // The editor builds castles freely; it still pays.
        if (!GameEditorSettings.IS_EDITOR) {
            KeyValuePair<int, int> countAndLimit = GetBuildingCountAndLimit(type);
            if (countAndLimit.Key >= countAndLimit.Value) {
                return ConstructionManager.BuildingErrorCodes.LimitReached;
            }
            if (!Builder.HasFreeBuilder()) {
                return ConstructionManager.BuildingErrorCodes.NoFreeBuilder;
            }
        }
        Configurations.BuildingConfiguration config = Configurations.GetSingleton().GetBuildingConfigurations(type, 1);
        if (StaticGameUtility.GetResource(config.costResource) < config.buildingCost) {
            return ConstructionManager.BuildingErrorCodes.NotEnoughResources;
        }
        return ConstructionManager.BuildingErrorCodes.Success;
    }

    /// <summary>
    /// Places a new room at the position under the castle root, pays its level 1 cost and starts
    /// its construction. The room then follows the pointer until the drag that bought it ends.
    /// </summary>
    public ConstructionManager.BuildingErrorCodes BuildBuilding(BuildingPiece.BuildingType type, Vector3 position, out BuildingPiece piece)
    {
        piece = null;
        ConstructionManager.BuildingErrorCodes error = CanIBuild(type);
        if (error != ConstructionManager.BuildingErrorCodes.Success) {
            return error;
        }

        GameObject room = (GameObject)Instantiate(GetRoomPrefab(type));
        if (castleRoot != null) {
            room.transform.SetParent(castleRoot);
        }
        room.transform.position = position;
        room.SetActive(true);
        BuildingPiece newRoom = room.GetComponent<BuildingPiece>();

        bool refused = false;
        ResourceManager.GetSingleton().AsyncTryConsumeResource(newRoom.costResource, newRoom.buildingCost, delegate(bool paid) {
            if (!paid) {
                refused = true;
                if (newRoom != null) {
                    Destroy(newRoom.gameObject);
                }
            }
        });
        if (refused) {
            return ConstructionManager.BuildingErrorCodes.NotEnoughResources;
        }

        newRoom.StartConstruction();
        MovableObject movable = room.GetComponent<MovableObject>();
        if (movable != null) {
            movable.StartFollowingPointer();
        }
        piece = newRoom;

        GameViewBehaviour.BroadcastToAllGameObjectsWithInterface<IBuildRoomHandler>((x, y) => x.OnRoomBuilt(type, position));
        return ConstructionManager.BuildingErrorCodes.Success;
    }

    #endregion

    #region Walls

    public void BeginDraw(BaseEventData eventData)
    {
        StartWall(ScreenToWorld(((PointerEventData)eventData).position));
    }

    public void Draw(BaseEventData eventData)
    {
        MoveWall(ScreenToWorld(((PointerEventData)eventData).position));
    }

    public void EndDraw(BaseEventData eventData)
    {
        FinishWall(ScreenToWorld(((PointerEventData)eventData).position));
    }

    public void StartWall(Vector3 worldPosition)
    {
        if (GameViewBehaviour.currentGameView != GameViewController.GameView.Build) {
            return;
        }
        wallStart = Helper.RoundPositionToGrid(worldPosition);
        ShowPreview(wallStart.Value);
    }

    public void MoveWall(Vector3 worldPosition)
    {
        if (wallStart.HasValue) {
            ShowPreview(ClampLength(wallStart.Value, Helper.RoundPositionToGrid(worldPosition)));
        }
    }

    void ShowPreview(Vector3 end)
    {
        if (wallPreview == null) {
            return;
        }
        wallPreview.positionCount = 2;
        wallPreview.SetPosition(0, wallStart.Value);
        wallPreview.SetPosition(1, end);
        wallPreview.enabled = true;
    }

    public ConstructionPiece FinishWall(Vector3 worldPosition)
    {
        if (!wallStart.HasValue) {
            return null;
        }
        Vector3 start = wallStart.Value;
        wallStart = null;
        if (wallPreview != null) {
            wallPreview.enabled = false;
        }
        return DrawWall(start, worldPosition);
    }

    /// <summary>
    /// Draws one piece of the selected material between the grid points nearest to the two
    /// positions (shortened to maxPieceLength). Refused when too short, off the tutorial's allowed
    /// connection, of an unknown material, slanted for an upright-only material, short of material
    /// or gold, already there, or crossing another piece. Returns the piece, or null.
    /// </summary>
    public ConstructionPiece DrawWall(Vector3 from, Vector3 to)
    {
        lastWallError = string.Empty;
        Vector3 start = Helper.RoundPositionToGrid(from);
        Vector3 end = ClampLength(start, Helper.RoundPositionToGrid(to));
        Vector3 direction = end - start;
        ConstructionPiece.PieceType type = selectedPieceType;
        ConstructionInventory inventory = ConstructionInventory.GetSingleton();

        if (direction.magnitude < 0.1f) {
            return RefuseWall("too short");
        }
        if (!ConnectionPoint.IsConnectionAllowed(start, end)) {
            return RefuseWall("not the tutorial's connection");
        }
        if (GetPiecePrefab(type) == null || !inventory.HasDiscoveredMaterial(type)) {
            return RefuseWall("material not available");
        }
        int level = Mathf.Clamp(inventory.GetAllowedLevel(type), 1, Configurations.GetSingleton().MaxLevel(type));
        if (Configurations.GetSingleton().GetPieceConfigurations(type, level).onlyVertical && Mathf.Abs(direction.x) > 0.1f) {
            return RefuseWall("material only stands upright");
        }
        if (inventory.GetFreeMaterialCount(type) < ConstructionInventory.GetUnits(direction.magnitude)) {
            return RefuseWall("not enough material");
        }
        int cost = ConstructionInventory.GetCost(type, level, direction.magnitude);
        if (StaticGameUtility.GetResource(ResourceManager.ResourceType.GOLD) < cost) {
            return RefuseWall("not enough gold");
        }
        foreach (ConstructionPiece other in ConstructionPiece.GetAllPieces()) {
            if (other.startPoint == null || other.endPoint == null) {
                continue;
            }
            Vector3 otherStart = other.startPoint.transform.position;
            Vector3 otherEnd = other.endPoint.transform.position;
            bool same = (Vector3.Distance(otherStart, start) < 0.1f && Vector3.Distance(otherEnd, end) < 0.1f)
                || (Vector3.Distance(otherStart, end) < 0.1f && Vector3.Distance(otherEnd, start) < 0.1f);
            if (same) {
                return RefuseWall("already there");
            }
            if (Helper.DoLinesIntersect(start, end, otherStart, otherEnd)) {
                return RefuseWall("crosses another piece");
            }
        }

        ConstructionPiece piece = PlacePiece(type, level, start, end);
        bool refused = false;
        ResourceManager.GetSingleton().AsyncTryConsumeResource(ResourceManager.ResourceType.GOLD, cost, delegate(bool paid) {
            if (!paid) {
                refused = true;
                RemovePiece(piece, false);
            }
        });
        if (refused) {
            return RefuseWall("not paid");
        }
        piece.CheckAndMaybeConvertToRoof();

        GameViewBehaviour.BroadcastToAllGameObjectsWithInterface<IPiecePlacedHandler>((x, y) => x.OnPiecePlaced(piece));
        if (ConnectionPoint.IsConnectionRestricted()) {
            GameViewBehaviour.BroadcastToAllGameObjectsWithInterface<ITutorialWallDrawnHandler>((x, y) => x.OnTutorialWallDrawn());
        }
        return piece;
    }

    /// <summary>
    /// Places a piece between two points with no check and no cost: drawing uses it, and so can a
    /// castle being loaded. Its connection points are shared with the pieces already there.
    /// </summary>
    public ConstructionPiece PlacePiece(ConstructionPiece.PieceType type, int level, Vector3 start, Vector3 end)
    {
        GameObject prefab = GetPiecePrefab(type);
        if (prefab == null) {
            return null;
        }
        Vector3 direction = end - start;
        GameObject go = (GameObject)Instantiate(prefab);
        if (castleRoot != null) {
            go.transform.SetParent(castleRoot);
        }
        go.transform.position = (start + end) / 2f;
        ConstructionPiece piece = go.GetComponent<ConstructionPiece>();
        piece.pieceLevel = level;
        piece.pieceLength = direction.magnitude;
        go.SetActive(true);

        Rigidbody2D body = go.GetComponent<Rigidbody2D>();
        if (body != null) {
            body.isKinematic = true;
        }
        piece.startPoint = ConnectionPoint.GetOrCreatePoint(start, castleRoot);
        piece.endPoint = ConnectionPoint.GetOrCreatePoint(end, castleRoot);
        piece.Init();
        // The piece's length runs along its local y: upright is 0 degrees, level is 90 or 270.
        float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg - 90f;
        piece.SetRotation((angle % 360f + 360f) % 360f);
        piece.startPoint.AddPieceConnection(piece);
        piece.endPoint.AddPieceConnection(piece);
        return piece;
    }

    /// <summary>
    /// Takes a piece away at once, with or without a refund (ConstructionPiece.DoDeletePiece waits
    /// for the tutorial's end).
    /// </summary>
    public void RemovePiece(ConstructionPiece piece, bool refund)
    {
        ConstructionInventory.GetSingleton().PieceRemoved(piece, refund);
        if (piece.startPoint != null) {
            piece.startPoint.RemovePieceConnection(piece);
        }
        if (piece.endPoint != null) {
            piece.endPoint.RemovePieceConnection(piece);
        }
        Destroy(piece.gameObject);
    }

    /// <summary>
    /// The grid point nearest the end that lies no further than maxPieceLength from the start.
    /// </summary>
    Vector3 ClampLength(Vector3 start, Vector3 end)
    {
        Vector3 direction = end - start;
        if (direction.magnitude <= maxPieceLength + 0.01f) {
            return end;
        }
        for (float length = maxPieceLength; length >= 1f; length -= 1f) {
            Vector3 candidate = Helper.RoundPositionToGrid(start + direction.normalized * length);
            float candidateLength = (candidate - start).magnitude;
            if (candidateLength <= maxPieceLength + 0.01f && candidateLength > 0.1f) {
                return candidate;
            }
        }
        return start;
    }

    ConstructionPiece RefuseWall(string reason)
    {
        lastWallError = reason;
        Debug.Log("Wall refused: " + reason);
        return null;
    }

    static Vector3 ScreenToWorld(Vector2 screenPosition)
    {
        Vector3 world = Camera.main.ScreenToWorldPoint(new Vector3(screenPosition.x, screenPosition.y, 0));
        world.z = 0;
        return world;
    }

    #endregion
}
