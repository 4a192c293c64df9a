using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Lets the player move an object in the Build view: hold it for holdToSelect seconds to select
/// it, then drag it. A room just bought from its button follows the pointer until the button's
/// drag ends. On release the object is set down on the surface below it.
/// </summary>
public class MovableObject : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler, IEndDragHandler, IBuildShowRoomsHandler
{
    public bool movable = true;
    public bool moving;
    public bool holding;
    public bool selected;
    public float holdStartedAt;

    public float holdToSelect = 0.5f;
    public bool snapToSurface = true;

    /// <summary>
    /// The last tint SnappingMovableObject asked for (ColorizeObject), from the construction state;
    /// nothing here draws with it, it is only kept.
    /// </summary>
    public Color colorization = new Color(1, 1, 1, 0);

    static MovableObject selectedObject;

    private Vector3 targetPosition;
    private bool followingPointer;
    private Vector3 lastPointerPosition;
    private bool settled;
    private bool started;

    void Start()
    {
        EnsureStarted();
    }

    /// <summary>
    /// OnStart runs once, before the first move even when that comes before Start.
    /// </summary>
    void EnsureStarted()
    {
        if (!started) {
            started = true;
            OnStart();
        }
    }

    void Update()
    {
        // On the first frame a placed or loaded object attaches where it stands.
        if (!settled) {
            settled = true;
            if (!moving) {
                bool snap = snapToSurface;
                snapToSurface = false;
                MoveDone();
                snapToSurface = snap;
            }
        }
        OnUpdate();
    }

    protected virtual void OnStart()
    {
    }

    protected virtual void OnUpdate()
    {
        if (GameViewBehaviour.currentGameView != GameViewController.GameView.Build) {
            holding = false;
            if (selected) {
                Deselect();
            }
            return;
        }

        if (holding && !selected && movable && Time.time - holdStartedAt >= holdToSelect) {
            Select();
        }

        if (followingPointer && Camera.main != null) {
            Vector3 pointer = Input.mousePosition;
            if (pointer != lastPointerPosition) {
                lastPointerPosition = pointer;
                MoveTo(ScreenToWorld(pointer));
            }
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        PointerDown();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        PointerUp();
    }

    public void OnDrag(PointerEventData eventData)
    {
        DragTo(ScreenToWorld(eventData.position));
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        PointerUp();
    }

    public void PointerDown()
    {
        if (GameViewBehaviour.currentGameView != GameViewController.GameView.Build || !movable) {
            return;
        }
        holding = true;
        holdStartedAt = Time.time;
    }

    /// <summary>
    /// Moves a selected object to a world position; a drag before the hold has selected it only
    /// cancels the hold.
    /// </summary>
    public void DragTo(Vector3 worldPosition)
    {
        if (GameViewBehaviour.currentGameView != GameViewController.GameView.Build || !movable) {
            return;
        }
        if (!selected) {
            holding = false;
            return;
        }
        MoveTo(worldPosition);
    }

    public void PointerUp()
    {
        holding = false;
        if (moving) {
            MoveDone();
        }
    }

    /// <summary>
    /// Called for a room just bought: it is selected and follows the pointer until the drag that
    /// bought it ends (IBuildShowRoomsHandler.OnReturnRooms).
    /// </summary>
    public void StartFollowingPointer()
    {
        followingPointer = true;
        lastPointerPosition = Input.mousePosition;
        targetPosition = transform.position;
        moving = true;
        settled = true;
        Select();
    }

    public void StopFollowingPointer()
    {
        followingPointer = false;
    }

    public void OnTemporarilyHideRooms()
    {
    }

    public void OnReturnRooms()
    {
        if (followingPointer) {
            followingPointer = false;
            MoveDone();
        }
    }

    void MoveTo(Vector3 worldPosition)
    {
        targetPosition = worldPosition;
        moving = true;
        UpdateObjectPos();
    }

    /// <summary>
    /// While moving, the object follows the pointer with x on the 2 unit grid.
    /// </summary>
    public virtual void UpdateObjectPos()
    {
        EnsureStarted();
        if (!moving) {
            return;
        }
        Vector3 position = targetPosition;
        position.x = Mathf.Round(position.x / 2f) * 2f;
        position.z = transform.position.z;
        transform.position = position;

        foreach (MoveObserver observer in GetComponents<MoveObserver>()) {
            observer.OnMoved();
        }
    }

    public virtual void MoveDone()
    {
        EnsureStarted();
        moving = false;
        followingPointer = false;
        if (snapToSurface) {
            SetOnSurface();
        }
        foreach (MoveObserver observer in GetComponents<MoveObserver>()) {
            observer.OnMoveCompleted();
        }
    }

    /// <summary>
    /// Drops the object onto the highest ground or level piece under it: its collider's bottom is
    /// set on that collider's top.
    /// </summary>
    void SetOnSurface()
    {
        BoxCollider2D box = GetFootprint();
        if (box == null) {
            return;
        }
        Vector3 scale = transform.localScale;
        float width = Mathf.Abs(box.size.x * scale.x);
        float bottom = (box.offset.y - box.size.y / 2f) * Mathf.Abs(scale.y);
        Vector3 position = transform.position;
        Vector2 origin = new Vector2(position.x + box.offset.x * scale.x, position.y + bottom + 0.5f);

        int mask = (1 << LayerMask.NameToLayer("Pieces")) | (1 << LayerMask.NameToLayer("Ground"));
        float best = Mathf.NegativeInfinity;
        foreach (RaycastHit2D hit in Physics2D.BoxCastAll(origin, new Vector2(width * 0.8f, 0.1f), 0, Vector2.down, 1000f, mask)) {
            if (hit.collider == null || hit.collider.gameObject.GetComponentInParent<MovableObject>() == this) {
                continue;
            }
            ConstructionPiece piece = hit.collider.gameObject.GetComponent<ConstructionPiece>();
            if (piece != null) {
                // Only level pieces (lying at 90 or 270 degrees) carry a room.
                float angle = piece.transform.eulerAngles.z;
                if (Mathf.Abs(angle - 90f) > 0.5f && Mathf.Abs(angle - 270f) > 0.5f) {
                    continue;
                }
            }
            float top = hit.collider.bounds.max.y;
            if (top <= origin.y && top > best) {
                best = top;
            }
        }
        if (best > Mathf.NegativeInfinity) {
            position.y = best - bottom;
            transform.position = position;
        }
    }

    BoxCollider2D GetFootprint()
    {
        BuildingPiece room = GetComponent<BuildingPiece>();
        if (room != null && room.buildModeCollider != null) {
            return room.buildModeCollider;
        }
        return GetComponent<BoxCollider2D>();
    }

    public void Select()
    {
        if (selected) {
            return;
        }
        if (selectedObject != null && selectedObject != this) {
            selectedObject.Deselect();
        }
        selectedObject = this;
        selected = true;
        foreach (BuildingFeature feature in GetComponentsInChildren<BuildingFeature>()) {
            feature.OnSelect();
        }
        foreach (MoveObserver observer in GetComponents<MoveObserver>()) {
            observer.OnSelect();
        }
    }

    public void Deselect()
    {
        if (!selected) {
            return;
        }
        selected = false;
        if (selectedObject == this) {
            selectedObject = null;
        }
        foreach (BuildingFeature feature in GetComponentsInChildren<BuildingFeature>()) {
            feature.OnDeselect();
        }
        foreach (MoveObserver observer in GetComponents<MoveObserver>()) {
            observer.OnDeselect();
        }
    }

    protected void ColorizeObject(Color color)
    {
        colorization = color;
    }

    static Vector3 ScreenToWorld(Vector3 screenPosition)
    {
        Vector3 world = Camera.main.ScreenToWorldPoint(screenPosition);
        world.z = 0;
        return world;
    }
}
