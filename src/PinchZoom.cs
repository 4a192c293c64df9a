using UnityEngine;
using System;

/// <summary>
/// The camera's controller: the player drags to pan and scrolls to zoom, and game code asks it to
/// pan to a point, follow a target, zoom, or go back home (IPanCameraToTargetHandler). The camera
/// glides to the requested position and orthographic size.
/// </summary>
public class PinchZoom : MonoBehaviour, IPanCameraToTargetHandler {

    // True while the current touch has moved far enough to be a drag (or pinch), not a tap.
    public static bool currentTouchIsDragOrPinch;

    public float minSize = 3f;
    public float maxSize = 40f;
    public float scrollZoomSpeed = 2f;
    public float dragThresholdPixels = 10f;
    // Fraction of the remaining way covered per second.
    public float glideSpeed = 4f;

    private static PinchZoom singleton;

    Camera cam;
    Vector3 homePosition;
    float homeSize;
    Vector3 targetPosition;
    float targetSize;

    Transform followTarget;
    Vector3 followOffset;
    bool tapAnywhereToCancel;
    Action notifyWhenPanResets;

    int blockingTouches;
    bool pressed;
    Vector3 pressStart;
    Vector3 lastMouse;

    public static PinchZoom GetSingleton() {
        if (singleton == null) {
            singleton = FindObjectOfType<PinchZoom>();
        }
        return singleton;
    }

    void Awake() {
        singleton = this;
        cam = GetComponent<Camera>();
        homePosition = transform.position;
        targetPosition = homePosition;
        homeSize = cam != null ? cam.orthographicSize : 10f;
        targetSize = homeSize;
    }

    void Update() {
        HandleInput();

        if (followTarget != null) {
            targetPosition = followTarget.position + followOffset;
        }
        targetPosition.z = homePosition.z;

        float t = Mathf.Min(1f, glideSpeed * Time.deltaTime);
        transform.position = transform.position + (targetPosition - transform.position) * t;
        if (cam != null) {
            cam.orthographicSize = cam.orthographicSize + (targetSize - cam.orthographicSize) * t;
        }
    }

    void HandleInput() {
        Vector3 mouse = Input.mousePosition;
        if (Input.GetMouseButtonDown(0)) {
            pressed = true;
            pressStart = mouse;
            lastMouse = mouse;
            currentTouchIsDragOrPinch = false;
            if (followTarget != null && tapAnywhereToCancel) {
                OnResetCameraPan();
            }
        }
        if (pressed && Input.GetMouseButton(0)) {
            if ((mouse - pressStart).magnitude > dragThresholdPixels) {
                currentTouchIsDragOrPinch = true;
            }
            if (currentTouchIsDragOrPinch && blockingTouches == 0 && cam != null && Screen.height > 0) {
                // One screen height of drag moves the view by its own height.
                float worldPerPixel = cam.orthographicSize * 2f / Screen.height;
                Pan(-(mouse - lastMouse) * worldPerPixel);
            }
            lastMouse = mouse;
        }
        if (Input.GetMouseButtonUp(0)) {
            pressed = false;
        }
        float scroll = Input.mouseScrollDelta.y;
        if (scroll != 0) {
            Zoom(-scroll * scrollZoomSpeed);
        }
    }

    /// <summary>
    /// Moves the view by a world offset, at once.
    /// </summary>
    public void Pan(Vector3 worldDelta) {
        followTarget = null;
        worldDelta.z = 0;
        targetPosition = targetPosition + worldDelta;
        transform.position = transform.position + worldDelta;
    }

    /// <summary>
    /// Changes the orthographic size by delta, within the limits.
    /// </summary>
    public void Zoom(float delta) {
        targetSize = Mathf.Clamp(targetSize + delta, minSize, maxSize);
    }

    /// <summary>
    /// A world object that took the touch for itself has let it go; panning may resume.
    /// </summary>
    public void BlockingTouchReleased() {
        blockingTouches = Mathf.Max(0, blockingTouches - 1);
    }

    public void OnPanCameraToTarget(Transform target, Vector3 offset, bool tapAnywhereToCancel = false, Action notifyWhenPanResets = null) {
        followTarget = target;
        followOffset = offset;
        this.tapAnywhereToCancel = tapAnywhereToCancel;
        this.notifyWhenPanResets = notifyWhenPanResets;
    }

    public void OnMoveCameraToTarget(Vector3 worldPosition) {
        followTarget = null;
        targetPosition = new Vector3(worldPosition.x, worldPosition.y, homePosition.z);
    }

    /// <summary>
    /// The value is the orthographic size to show, i.e. half the visible height in world units.
    /// </summary>
    public void OnZoomCameraBy(float zoom) {
        targetSize = Mathf.Clamp(zoom, minSize, maxSize);
    }

    public void OnResetCameraPan() {
        followTarget = null;
        targetPosition = homePosition;
        targetSize = homeSize;
        var callback = notifyWhenPanResets;
        notifyWhenPanResets = null;
        if (callback != null) {
            callback();
        }
    }
}
