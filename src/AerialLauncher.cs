/*
 * Keeps a launcher hovering above the highest destroyable piece and turns the player's pointer
 * input into spawned ammo. SelectAmmo stores the chosen config in selected, and every spawn path
 * works from that field. Drag input runs BeginDrag, then Drag, then EndDrag: Drag previews the arc
 * with the guides, and EndDrag spends stock through DoSpawn and gives the projectile its launch
 * velocity. Tap instead spawns the ammo where the pointer touches the z = 0 plane. After each
 * spawn, CheckAmmoAfterLaunch broadcasts a selection clear once the stock can no longer spawn.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;

public class AerialLauncher : GameViewBehaviour
    , IAttackHandler 
    , ISelectAmmoHandler
{
    public List<Transform> guides;

    /// <summary>
    /// Null means nothing is selected, and then drags and taps spawn nothing; it is set by
    /// SelectAmmo and cleared by OnClearAmmoSelection.
    /// </summary>
    private AttackInventory.AmmoConfig selected;

    public float startSpeed;

    public float maxForce;

    public float minForce;

    public float minimumAimingAngle;

    public float maximumAimingAngle;

    /// <summary>
    /// Altitude the launcher sinks toward: the shared target altitude plus a random offset of up to
    /// 0.4.
    /// </summary>
    private float lastTarget;

    /// <summary>
    /// Static, so every launcher shares one cached altitude, which GetAltitude refreshes at most
    /// every 3 seconds.
    /// </summary>
    private static float targetAlt;

    public Transform launchPosition;

    public List<GameObject> enableWhenAmmoSelected;

    public enum AmmoType {
        AMMO_STONE = 0,
        AMMO_FIRE_BALL = 1,
        WARRIOR = 2,
        WIZARD = 3,
        YETI = 4,
        DRAGON = 5,
        WHELP = 6,
        FIRE_DRAGON = 7,
        ICE_DRAGON= 8,
        BOLT_DRAGON = 9,
    }

    public RectTransform dropAreaTransform;

    public Transform cameraPanAnchor;

    public Animator characterAnimator;

    /// <summary>
    /// Slots 0 to 4 match the first five AmmoType values and are filled only by GetStringCounter.
    /// </summary>
    int[] ammoCounter = new int[5];
    public List<GameObject> ammoStack;

    public enum ControlStyle {
        Flick = 0,
        Drop,
    }
    public ControlStyle controlStyle;

    public Transform dragTransform;
    public GUIText unitsDeployed;
    string textCounter;
    /// <summary>
    /// Pointer position in screen pixels at drag start, kept as the reference for the drag vector.
    /// </summary>
    private Vector3 dragStartPoint;
    /// <summary>
    /// Launch point captured at drag start, used as both the arc origin and the spawn point so that
    /// later launcher movement does not shift either.
    /// </summary>
    private Vector3 dragStartWorldPoint;
    private bool dragging;
    private int tutorialShotsFired;

    /// <summary>
    /// Starting at negative infinity makes the first GetAltitude call recompute instead of
    /// returning the default altitude.
    /// </summary>
    static float lastUpdated = float.NegativeInfinity;
    /// <summary>
    /// Rescans every DestroyablePiece at most once per 3 seconds and returns 15 units above the
    /// highest one, never less than 20. For example, a top piece at y = 12 gives 27, and no pieces
    /// gives 20, because maxY starts at 0.
    /// </summary>
    static float GetAltitude() {
        float time = Time.time;
        if (lastUpdated + 3f < time) {
            lastUpdated = time;
            float maxY = 0f;
            foreach (var piece in FindObjectsOfType<DestroyablePiece>()) {
                maxY = Mathf.Max(piece.transform.position.y, maxY);
            }
            targetAlt = Mathf.Max(20f, maxY + 15f);
        }
        return targetAlt;
    }

    // Use this for initialization
    void Start ()
    {
        foreach (var item in enableWhenAmmoSelected) {
            item.SetActive(false);
        }
        foreach (var item in guides) {
            item.gameObject.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update () {
        float targetY = GetAltitude();
        float currentY = this.transform.position.y;
        // A new target is picked only when the launcher is more than 1 unit from the altitude and
        // that altitude has moved more than 0.8 from the current target, so the jitter does not
        // reroll every frame.
        if (Mathf.Abs(targetY - currentY) > 1f && Mathf.Abs(targetY - lastTarget) > 0.8f) {
            lastTarget = targetY + Random.Range(-.4f, .4f);
        }
        // The launcher only moves down, at 1 unit per second, and the Max stops it at lastTarget.
        // Going from y = 30 to a target of 25 takes 5 seconds; a launcher below its target stays
        // where it is.
        if (currentY > lastTarget) {
            currentY -= 1f * Time.deltaTime;
            currentY = Mathf.Max(lastTarget, currentY);
            var p = this.transform.position;
            p.y = currentY;
            this.transform.position = p;
        }
        // The drop area is resized every frame to the x and y size of the child BoxCollider.
        if (dropAreaTransform != null) {
            dropAreaTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, GetComponentInChildren<BoxCollider>().size.x);
            dropAreaTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, GetComponentInChildren<BoxCollider>().size.y);
        }
    }

    public void SelectAmmo(AerialLauncher.AmmoType type) {
        AttackInventory.AmmoConfig ammo = AttackInventory.GetSingleton().GetAmmoConfig(type);
        // Flick style accepts only ammo with useLauncher set, and Drop style accepts only ammo
        // without it. For Flick the right side is false, so ammo with useLauncher false matches
        // and clears the selection.
        if (ammo.useLauncher == (controlStyle != ControlStyle.Flick)) {
            selected = null;
            foreach (var item in enableWhenAmmoSelected) {
                item.SetActive(false);
            }
            return;
        }
        selected = ammo;
        if (selected != null) {
            foreach (var item in enableWhenAmmoSelected) {
                item.SetActive(true);
            }
        }
        // Once ammo is accepted, the camera is panned to cameraPanAnchor and zoomed by 16.
        GameViewBehaviour.BroadcastToAllGameObjectsWithInterface<IPanCameraToTargetHandler>(
            (x, y) => x.OnMoveCameraToTarget(cameraPanAnchor.position)
        );
        GameViewBehaviour.BroadcastToAllGameObjectsWithInterface<IPanCameraToTargetHandler>(
            (x, y) => x.OnZoomCameraBy(16f)
            );
        UpdateAmmoStack();
    }
    private void UpdateAmmoStack(){

        // update ammo stack with ui sprites
        if (selected != null)
        {
            int ammoRemaining = AttackInventory.GetSingleton().GetCurrentCount(selected.type);
            for (int i = 0; i < ammoStack.Count; i++)
            {
                // Shows one stack item per remaining shot. With 3 left and 5 items, indices 0 to 2
                // are active and 3 and 4 are hidden.
                ammoStack[i].SetActive(i <= ammoRemaining - 1);
            }
        }
    }
    GameObject DoSpawn() {
        if (selected == null) {
            return null;
        }
        // A failed Spend blocks the spawn, except in the editor, where the ammo is still created.
        if (!AttackInventory.GetSingleton().Spend(selected.type) && !GameEditorSettings.IS_EDITOR) {
            return null;
        }
        LoggingHelper.Logger.Log("ammo_spawned", new Dictionary<string, object>() {
                { "type", selected.type }
            });
        return Instantiate<GameObject>(selected.ammoPrefab);
    }

    /// <summary>
    /// Reads selected.type, so it must run while a selection exists. The clear is broadcast to
    /// ISelectAmmoHandler listeners, and this class, as one of them, resets selected in
    /// OnClearAmmoSelection.
    /// </summary>
    void CheckAmmoAfterLaunch() {
        if (!AttackInventory.GetSingleton().CanSpawn(selected.type)) {
            GameViewBehaviour.BroadcastToAllGameObjectsWithInterface<ISelectAmmoHandler>(
                (x, y) => x.OnClearAmmoSelection()
                );
        }
    }

/// <summary>
/// Counts one more use of the selected type and rebuilds textCounter. Dragon and whelp types fall
/// to the default case and are not counted.
/// </summary>
void GetStringCounter() {
        switch (selected.type) {
            case AerialLauncher.AmmoType.WARRIOR:
            ammoCounter[2]++;
            break;
            case AerialLauncher.AmmoType.WIZARD:
            ammoCounter[3]++;
            break;
            case AerialLauncher.AmmoType.YETI:
            ammoCounter[4]++;
            break;
            case AerialLauncher.AmmoType.AMMO_STONE:
            ammoCounter[0]++;
            break;
            case AerialLauncher.AmmoType.AMMO_FIRE_BALL:
            ammoCounter[1]++;
            break;
            default:
            break;
        }
        textCounter = "Warrior: " + ammoCounter[2] + "\r\n" + "Wizard: " + ammoCounter[3] + "\r\n" + "Yeti: " + ammoCounter[4] + "\r\n" + "Stone: " + ammoCounter[0] + "\r\n" + "FireBall: " + ammoCounter[1];
    }

    /// <summary>
    /// Without a selection, listeners are told instead and dragging stays false, so Drag and
    /// EndDrag ignore the rest of the gesture.
    /// </summary>
    public void BeginDrag(BaseEventData eventData) {
        if (selected == null) {
            GameViewBehaviour.BroadcastToAllGameObjectsWithInterface<INoAmmoSelectedHandler>(
                (x, y) => x.OnNoAmmoSelected()
                );
            return;
        }
        dragging = true;
        var pointerData = (PointerEventData)eventData;
        dragStartPoint = pointerData.position;
        dragStartWorldPoint = launchPosition.position;
        foreach (var item in guides) {
            item.gameObject.SetActive(true);
        }
        dragTransform.position = launchPosition.position;
        if (characterAnimator!=null){
            characterAnimator.SetBool("charging", true);
        }
    }

    public void Drag(BaseEventData eventData) {
        if (!dragging) {
            return;
        }
        var pointerData = (PointerEventData)eventData;
        Vector3 endPoint = pointerData.position;
        // Dividing x by the width and y by height times the aspect ratio expresses both axes as
        // fractions of screen width. On a 1920×1080 screen, 192 pixels either way gives 0.1.
        var performedDrag = endPoint - dragStartPoint;
        float scale = (float)Screen.width / Screen.height;
        performedDrag = new Vector3(
            performedDrag.x /Screen.width,
            performedDrag.y /Screen.height / scale,
            0);
        // Negated so that pulling back fires forward, as with a slingshot.
        var dragDirection = -performedDrag.normalized;
        // Angle is made signed: the cross product's z equals minus the direction's y, so a
        // downward direction gives a negative angle in degrees.
        float angle = Vector2.Angle(dragDirection, Vector2.right);
        if (Vector3.Cross(dragDirection, Vector2.right).z > 0)
            angle = -angle;
        // Outside the limits, the direction is replaced by the unit vector at the limit angle. The
        // angle variable itself keeps its value for the animator.
        if (angle > maximumAimingAngle) {
            dragDirection = new Vector2(Mathf.Cos(Mathf.Deg2Rad * maximumAimingAngle), Mathf.Sin(Mathf.Deg2Rad * maximumAimingAngle));
        }
        else if (angle < minimumAimingAngle) {
            dragDirection = new Vector2(Mathf.Cos(Mathf.Deg2Rad * minimumAimingAngle), Mathf.Sin(Mathf.Deg2Rad * minimumAimingAngle));
        }

        // Speed is drag fraction × maxForce × 10, clamped to [minForce, maxForce], times
        // startSpeed. With maxForce 2, a 0.05 drag gives 1 and a 0.2 drag is clamped to 2, so full
        // power is reached at a drag of a tenth of the screen width.
        var force = dragDirection * Mathf.Clamp(performedDrag.magnitude * maxForce * 10f, minForce, maxForce) * startSpeed;
        // Guides sample the ballistic position p0 + v·t + ½·g·gravityScale·t² at 0.12 second steps
        // using the selected prefab's Rigidbody2D, so guide 0 sits on the launch point.
        for (int i = 0; i < guides.Count; i++) {
            float t = (i) * .12f;
            guides[i].position = dragStartWorldPoint
                + force * t
                + (Vector3)Physics2D.gravity * selected.ammoPrefab.GetComponent<Rigidbody2D>().gravityScale * .5f * t * t;
        }

        // Projects the pointer onto the z = 0 plane so that the drag handle follows the finger in
        // world space.
        Ray ray = Camera.main.ScreenPointToRay(pointerData.position);
        Plane plane = new Plane(-Vector3.forward, Vector3.zero);
        float rayDistance;
        plane.Raycast(ray, out rayDistance);
        var hitPos = ray.GetPoint(rayDistance);
        hitPos.z = 0;
        dragTransform.position = hitPos;
        if (characterAnimator!=null){
            // InverseLerp clamps both parameters to 0–1 even when the raw angle or power is
            // outside the limits.
            characterAnimator.SetFloat("angle", Mathf.InverseLerp(minimumAimingAngle, maximumAimingAngle, angle));
            characterAnimator.SetFloat("power", Mathf.InverseLerp(minForce, maxForce, performedDrag.magnitude * maxForce * 10f));
            characterAnimator.transform.eulerAngles = new Vector3(-angle, 90, 0);
        }
    }

    public void EndDrag(BaseEventData eventData) {
        if (!dragging) {
            return;
        }
        // Cleared first, so a repeated EndDrag for the same gesture returns early.
        dragging = false;
        var pointerData = (PointerEventData)eventData;
        Vector3 endPoint = pointerData.position;
        // Repeats Drag's math, so the launch velocity matches the preview drawn for the same
        // pointer position.
        var performedDrag = endPoint - dragStartPoint; 
        float scale = (float)Screen.width / Screen.height;
        performedDrag = new Vector3(
            performedDrag.x / Screen.width,
            performedDrag.y / Screen.height / scale,
            0); 
        // The guides and the "charging" animation end with the drag, also when nothing is launched.
        foreach (var item in guides) {
            item.gameObject.SetActive(false);
        }
        if (characterAnimator!=null){
            characterAnimator.SetBool("charging", false);
        }
        // DoSpawn spends stock first.
        var launched = DoSpawn();
        if (launched == null) {
            return;
        }
            // Ammo without a Projectile is destroyed, and the stock DoSpawn already spent is not
            // given back here.
            var projScript = launched.GetComponent<Projectile>();
            if (projScript == null)
            {
                Destroy(launched);
                return;
            }
            // Mass comes from the level 1 configuration for the projectile's type.
            Configurations.AmmoConfiguration currentAmmoConfigs = Configurations.GetSingleton().GetAmmoConfigurations(projScript.type, 1);
        projScript.GetComponent<Rigidbody2D>().mass = (float)currentAmmoConfigs.mass;
        LoggingHelper.Logger.Log("ammo_launched", new Dictionary<string, object>() {
            { "type", selected.type }
        });
        launched.transform.position = dragStartWorldPoint;
        var dragDirection = -performedDrag.normalized;
        float angle = Vector2.Angle(dragDirection, Vector2.right);
        if (Vector3.Cross(dragDirection, Vector2.right).z > 0)
            angle = -angle;
        if (angle > maximumAimingAngle) {
            dragDirection = new Vector2(Mathf.Cos(Mathf.Deg2Rad * maximumAimingAngle), Mathf.Sin(Mathf.Deg2Rad * maximumAimingAngle));
        }
        else if (angle < minimumAimingAngle) {
            dragDirection = new Vector2(Mathf.Cos(Mathf.Deg2Rad * minimumAimingAngle), Mathf.Sin(Mathf.Deg2Rad * minimumAimingAngle));
        }
        var force = dragDirection * Mathf.Clamp(performedDrag.magnitude * maxForce * 10f, minForce, maxForce) * startSpeed;
        // Velocity is set directly, so the mass set above does not change the launch speed.
        launched.transform.GetComponent<Rigidbody2D>().velocity = force;
        AttackTutorial.GetSingleton().AmmoLaunched();
        dragTransform.position = launchPosition.position;
        // Only fireball and stone launches play a sound.
        if (selected!=null){
            if (selected.type == AerialLauncher.AmmoType.AMMO_FIRE_BALL) {
                GameViewBehaviour.BroadcastToAllGameObjectsWithInterface<IPlaySoundHandler>(
                    (x, y) => x.OnPlayWorldSoundEvent("fireball.launch", this.transform.position, 1f)
                    );
            }
            else if(selected.type == AerialLauncher.AmmoType.AMMO_STONE)
            {
                GameViewBehaviour.BroadcastToAllGameObjectsWithInterface<IPlaySoundHandler>(
                    (x, y) => x.OnPlayWorldSoundEvent("stone.launch", this.transform.position, 1f)
                    );
            }
        }
        // The stack is updated before CheckAmmoAfterLaunch can clear the selection.
        UpdateAmmoStack();
        CheckAmmoAfterLaunch();
        // During FireAtCastle, an objective completes on the first and third shots. The counter is
        // shared with the DeployTroops step in Tap.
        if (TutorialManager.tutorialState == TutorialManager.TutorialState.FireAtCastle) {
            ++tutorialShotsFired;
            if (tutorialShotsFired == 1) {
                GameViewBehaviour.BroadcastToAllGameObjectsWithInterface<ICompleteTutorialObjectiveHandler>(
                    (x, y) => x.OnTutorialObjectiveCompleted()
                );
            } else if (tutorialShotsFired == 3) {
                GameViewBehaviour.BroadcastToAllGameObjectsWithInterface<ICompleteTutorialObjectiveHandler>(
                    (x, y) => x.OnTutorialObjectiveCompleted()
                );
            }
        }
    }

    /// <summary>
    /// Taps that are part of a drag or pinch are ignored, so panning does not deploy troops.
    /// </summary>
    public void Tap(BaseEventData eventData) {
        if (PinchZoom.currentTouchIsDragOrPinch) {
            return;
        }
            if (selected == null) {
                return;
            }
            var pointerData = (PointerEventData)eventData;
            Ray ray = Camera.main.ScreenPointToRay(pointerData.position);
            Plane plane = new Plane(-Vector3.forward, Vector3.zero);
            float rayDistance;
            plane.Raycast(ray, out rayDistance);
            var hitPos = ray.GetPoint(rayDistance);
            hitPos.z = 0;
            // The tapped point is worked out before spending, and the spawned object gets no
            // velocity; it is simply placed at that point.
            var spawned = DoSpawn();
            if (spawned == null) {
                return;
            }
            spawned.transform.position = hitPos;
            LoggingHelper.Logger.Log("troop_spawned", new Dictionary<string, object>() {
            { "type", selected.type }
        });
        CheckAmmoAfterLaunch();
        if (TutorialManager.tutorialState == TutorialManager.TutorialState.DeployTroops) {
            ++tutorialShotsFired;
            if (tutorialShotsFired == 1) {
                GameViewBehaviour.BroadcastToAllGameObjectsWithInterface<ICompleteTutorialObjectiveHandler>(
                    (x, y) => x.OnTutorialObjectiveCompleted()
                );
            }
        }
        // The spawn effect plays only after a successful spawn, at the same point.
        GameViewBehaviour.BroadcastToAllGameObjectsWithInterface<ISpawnEffectHandler>(
            (x, y) => x.SpawnEffect(EffectManager.EffectType.TroopSpawned, hitPos, 1, 0)
            );
    }

    /// <summary>
    /// Selections that arrive by broadcast pass through the same style check as direct calls.
    /// </summary>
    public void OnAmmoSelected(AerialLauncher.AmmoType ammoType) {
        SelectAmmo(ammoType);

    }

    /// <summary>
    /// Hides both the selection UI and any visible guides.
    /// </summary>
    public void OnClearAmmoSelection() {
        selected = null;
        foreach (var item in enableWhenAmmoSelected) {
            item.SetActive(false);
        }
        foreach (var item in guides) {
            item.gameObject.SetActive(false);
        }
    }

    public void OnAttackStarted(AttackManager attackManager) {
    }

    /// <summary>
    /// When the attack ends, only the selection UI is hidden; selected and the guides are left as
    /// they are.
    /// </summary>
    public void OnAttackEnded(AttackManager attackManager, bool victory) {
        foreach (var item in enableWhenAmmoSelected) {
            item.SetActive(false);
        }
    }

    public void OnStarAchieved(int stars) {
    }

}
