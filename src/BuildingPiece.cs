using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A room of the castle. Its level sets costs, times and health from BuildingConfigurations; it
/// runs its construction and upgrade timers (started timestamps in Unix seconds) and tells its
/// features when they start and end. In Main a tap opens the inspect window; as a target it is a
/// defender and reports the damage it takes. Validation refuses it where it may not stand.
/// </summary>
public class BuildingPiece : DestroyablePiece, IPreValidatedObject
{
    public enum BuildingType
    {
        THRONE_ROOM,
        GOLD_GENERATOR,
        GOLD_STORAGE,
        MANA_GENERATOR,
        MANA_STORAGE,
        SLEEPING_QUARTERS,
        NEST,
        ARMORY,
        ALCHEMIST,
        ARCHERS_TOWER,
        HARPOON_DEF,
        FIRE_DEF,
        ICE_DEF,
        LIGHTNING_DEF
    }

    public BuildingType type;
    public int buildingLevel = 1;

    [HideInInspector] public ResourceManager.ResourceType costResource;
    [HideInInspector] public int buildingCost;
    [HideInInspector] public int upgradeCost;
    [HideInInspector] public int buildingTime;
    [HideInInspector] public int upgradeTime;
    [HideInInspector] public List<Target.TargetTag> targetTags = new List<Target.TargetTag>();
    [HideInInspector] public float roomContentHealth;

    /// <summary>
    /// The room's footprint in the Build view: placement, outline and overlap checks use it.
    /// </summary>
    public BoxCollider2D buildModeCollider;
    public bool placedToAFloor;

    public bool isBuilt;
    public bool isUpgrading;
    public double buildingStartedTimestamp;
    public double upgradeStartedTimestamp;

    static List<BuildingPiece> allBuildings = new List<BuildingPiece>();

    private bool validated;
    private Vector2? tutorialRequiredPosition;
    private UIRoomHud roomHud;
    private UIRoomOutlineHud outlineHud;
    private float pointerDownAt = -1f;
    private bool collectableAtPointerDown;

    void Awake()
    {
        base.Awake();
        allBuildings.Add(this);
        BuildingConfigurations.SetConfigs(this, buildingLevel);
        Target.TargetCreated(this);
    }

    void OnDestroy()
    {
        base.OnDestroy();
        allBuildings.Remove(this);
        Target.TargetDestroyed(this);
        if (roomHud != null) {
            roomHud.ReleaseBuilding();
            Destroy(roomHud.gameObject);
        }
    }

    public static List<BuildingPiece> GetAllBuildings()
    {
        return new List<BuildingPiece>(allBuildings);
    }

    /// <summary>
    /// The level of the castle's throne room, which sets the castle's limits; 1 when there is none.
    /// </summary>
    public static int GetThroneRoomLevel()
    {
        foreach (BuildingPiece building in allBuildings) {
            if (building.type == BuildingType.THRONE_ROOM) {
                return building.buildingLevel;
            }
        }
        return 1;
    }

    protected override void Start()
    {
        base.Start();
        roomHud = CreateHud<UIRoomHud>(GetHudPrefab(false));
        if (roomHud != null) {
            roomHud.SetBuilding(this);
        }
    }

    protected override void Update()
    {
        base.Update();
        if (this == null) {
            return;
        }

        double now = Helper.GetDebuggedTimestamp();
        if (!isBuilt && buildingStartedTimestamp > 0d && now >= buildingStartedTimestamp + buildingTime) {
            FinishConstruction();
        }
        if (isUpgrading && now >= upgradeStartedTimestamp + upgradeTime) {
            FinishUpgrade();
        }

        // The castle stands still outside an attack.
        if (currentGameView != GameViewController.GameView.Attack) {
            Rigidbody2D body = GetComponent<Rigidbody2D>();
            if (body != null) {
                body.isKinematic = true;
            }
        }
        // In the tutorial's cinematic attack a room is never brought below a quarter of its health.
        tutorialCantGoBelow25PercentHealth = AttackManager.tutorialCinematic;

        UpdateOutlineHud();
    }

    void UpdateOutlineHud()
    {
        bool inBuild = currentGameView == GameViewController.GameView.Build;
        if (inBuild && outlineHud == null) {
            outlineHud = CreateHud<UIRoomOutlineHud>(GetHudPrefab(true));
            if (outlineHud != null) {
                outlineHud.SetBuilding(this);
            }
        } else if (!inBuild && outlineHud != null) {
            Destroy(outlineHud.gameObject);
            outlineHud = null;
        }
    }

    GameObject GetHudPrefab(bool outline)
    {
        ConstructionSingleton construction = ConstructionSingleton.GetSingleton();
        if (construction == null) {
            return null;
        }
        if (outline) {
            return construction.roomOutlineHudPrefab != null ? construction.roomOutlineHudPrefab.gameObject : null;
        }
        return construction.roomHudPrefab != null ? construction.roomHudPrefab.gameObject : null;
    }

    T CreateHud<T>(GameObject prefab) where T : Component
    {
        if (prefab == null) {
            return null;
        }
        GameObject hud = (GameObject)Instantiate(prefab);
        Transform root = ConstructionSingleton.GetSingleton().roomHudRoot;
        if (root != null) {
            hud.transform.SetParent(root);
        }
        hud.SetActive(true);
        return hud.GetComponent<T>();
    }

    List<BuildingFeature> GetFeatures()
    {
        return new List<BuildingFeature>(GetComponentsInChildren<BuildingFeature>());
    }

    /// <summary>
    /// Starts the construction timer now; a room with no build time is finished at once.
    /// </summary>
    public void StartConstruction()
    {
        isBuilt = false;
        isUpgrading = false;
        upgradeStartedTimestamp = 0d;
        buildingStartedTimestamp = Helper.GetDebuggedTimestamp();
        foreach (BuildingFeature feature in GetFeatures()) {
            feature.StartConstruction();
        }
        BroadcastToAllGameObjectsWithInterface<IBuildHandler>((x, y) => x.OnBuildStarted(this));
        if (buildingTime <= 0) {
            FinishConstruction();
        }
    }

    void FinishConstruction()
    {
        isBuilt = true;
        buildingStartedTimestamp = 0d;
        foreach (BuildingFeature feature in GetFeatures()) {
            feature.AfterConstructed();
        }
        BroadcastToAllGameObjectsWithInterface<IBuildHandler>((x, y) => x.OnBuildFinished(this));
    }

    /// <summary>
    /// Starts the upgrade to the next level once its cost is paid. Refused while building or
    /// upgrading, at the top level, at the throne room's level limit, or with no free builder.
    /// </summary>
    public void Upgrade()
    {
        if (!isBuilt || isUpgrading) {
            return;
        }
        if (buildingLevel >= BuildingConfigurations.MaxLevel(this)) {
            return;
        }
        ConstructionSingleton construction = ConstructionSingleton.GetSingleton();
        if (construction != null && buildingLevel >= construction.GetBuildingLevelLimit(type)) {
            return;
        }
        if (!Builder.HasFreeBuilder()) {
            Debug.Log("No free builder for an upgrade");
            return;
        }

        Configurations.BuildingConfiguration next = Configurations.GetSingleton().GetBuildingConfigurations(type, buildingLevel + 1);
        ResourceManager.GetSingleton().AsyncTryConsumeResource(next.costResource, next.buildingCost, delegate(bool paid) {
            if (!paid || this == null || isUpgrading) {
                return;
            }
            isUpgrading = true;
            upgradeStartedTimestamp = Helper.GetDebuggedTimestamp();
            SaveCastle();
            if (upgradeTime <= 0) {
                FinishUpgrade();
            }
        });
    }

    void FinishUpgrade()
    {
        isUpgrading = false;
        upgradeStartedTimestamp = 0d;
        buildingLevel++;
        BuildingConfigurations.SetConfigs(this, buildingLevel);
        foreach (BuildingFeature feature in GetFeatures()) {
            feature.OnUpgradeFinished();
        }
    }

    /// <summary>
    /// Ends the running construction or upgrade now (speed-up with crystals, tutorial).
    /// </summary>
    public void InstantComplete()
    {
        if (!isBuilt) {
            FinishConstruction();
        } else if (isUpgrading) {
            FinishUpgrade();
        }
        SaveCastle();
    }

    /// <summary>
    /// Seconds until the running construction or upgrade ends; 0 when nothing runs.
    /// </summary>
    public double GetTimeLeft()
    {
        double now = Helper.GetDebuggedTimestamp();
        if (!isBuilt) {
            if (buildingStartedTimestamp <= 0d) {
                return buildingTime;
            }
            return System.Math.Max(0d, buildingStartedTimestamp + buildingTime - now);
        }
        if (isUpgrading) {
            return System.Math.Max(0d, upgradeStartedTimestamp + upgradeTime - now);
        }
        return 0d;
    }

    /// <summary>
    /// Restores a saved room: a room with no construction start, or whose time has passed, is
    /// built. A saved room counts as validated.
    /// </summary>
    public void SetLoadedState(int level, double buildingStarted, double upgradeStarted)
    {
        int oldLevel = buildingLevel;
        buildingLevel = Mathf.Max(1, level);
        BuildingConfigurations.SetConfigs(this, buildingLevel);

        double now = Helper.GetDebuggedTimestamp();
        isBuilt = buildingStarted <= 0d || now >= buildingStarted + buildingTime;
        buildingStartedTimestamp = isBuilt ? 0d : buildingStarted;
        isUpgrading = isBuilt && upgradeStarted > 0d;
        upgradeStartedTimestamp = isUpgrading ? upgradeStarted : 0d;
        validated = true;
        placedToAFloor = true;

        List<BuildingFeature> features = GetFeatures();
        foreach (BuildingFeature feature in features) {
            if (buildingLevel != oldLevel) {
                feature.OnUpgradeFinished();
            }
            if (isBuilt) {
                feature.AfterConstructed();
            } else {
                feature.StartConstruction();
            }
        }
    }

    void SaveCastle()
    {
        if (currentGameView != GameViewController.GameView.Main) {
            return;
        }
        SaveGameStateManager saver = SaveGameStateManager.GetSingleton();
        if (saver != null) {
            saver.SaveConstructionData(true);
            saver.SaveEconomyData(true);
        }
    }

    public bool HasBeenValidated()
    {
        return validated;
    }

    public void MarkValidated()
    {
        validated = true;
    }

    /// <summary>
    /// A room may not overlap another room; in the tutorial it must stand at the required spot.
    /// </summary>
    public bool IsValidPosition()
    {
        if (tutorialRequiredPosition.HasValue) {
            Vector2 position = transform.position;
            return Vector2.Distance(position, tutorialRequiredPosition.Value) < 1.5f;
        }
        Rect mine = GetFootprint();
        foreach (BuildingPiece other in allBuildings) {
            if (other != this && other != null && mine.Overlaps(other.GetFootprint())) {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// UIBuild.Validate refuses a castle with a room on another room or off the tutorial's spot.
    /// </summary>
    public bool IsValid()
    {
        return IsValidPosition();
    }

    /// <summary>
    /// The build-mode collider's world rectangle, slightly shrunk so rooms may touch.
    /// </summary>
    public Rect GetFootprint()
    {
        Vector3 scale = transform.localScale;
        Vector2 size = buildModeCollider != null ? buildModeCollider.size : Vector2.one;
        Vector2 offset = buildModeCollider != null ? buildModeCollider.offset : Vector2.zero;
        float width = Mathf.Abs(size.x * scale.x) - 0.1f;
        float height = Mathf.Abs(size.y * scale.y) - 0.1f;
        Vector2 centre = new Vector2(transform.position.x + offset.x * scale.x, transform.position.y + offset.y * scale.y);
        return new Rect(centre.x - width / 2f, centre.y - height / 2f, width, height);
    }

    /// <summary>
    /// The tutorial names where its room goes: the room is set there and attached to what is below.
    /// </summary>
    public void SetTutorialRequiredPosition(Vector2 position)
    {
        tutorialRequiredPosition = position;
        transform.position = new Vector3(position.x, position.y, transform.position.z);
        MovableObject movable = GetComponent<MovableObject>();
        if (movable != null) {
            movable.StopFollowingPointer();
            movable.snapToSurface = false;
            movable.MoveDone();
        } else {
            placedToAFloor = IsValidPosition();
        }
        // The room stands on the tutorial's spot: the step's placing objective is done.
        GameViewBehaviour.BroadcastToAllGameObjectsWithInterface<ICompleteTutorialObjectiveHandler>((x, y) => x.OnTutorialObjectiveCompleted());
    }

    protected override void DoOnMouseDown()
    {
        pointerDownAt = Time.time;
        ResourceGenerator generator = GetComponent<ResourceGenerator>();
        collectableAtPointerDown = generator != null && generator.CanCollect();
    }

    /// <summary>
    /// A tap in Main opens the inspect window, unless a feature takes the tap, the tap collects
    /// resources, or the tutorial has not enabled inspecting yet.
    /// </summary>
    protected override void DoOnMouseUp()
    {
        bool downSeen = pointerDownAt >= 0f;
        bool longHold = downSeen && Time.time - pointerDownAt > 0.5f;
        bool collecting = downSeen ? collectableAtPointerDown : GetComponent<ResourceGenerator>() != null && GetComponent<ResourceGenerator>().CanCollect();
        pointerDownAt = -1f;

        if (currentGameView != GameViewController.GameView.Main || !TutorialManager.buildingInspectEnabled) {
            return;
        }
        if (longHold || collecting) {
            return;
        }
        foreach (BuildingFeature feature in GetFeatures()) {
            if (feature.OnClick()) {
                return;
            }
        }
        BroadcastToAllGameObjectsWithInterface<IInspectRoomHandler>((x, y) => x.OnDisplayInspectRoom(this));
    }

    protected override void OnDamageReceived(float damage)
    {
        BroadcastToAllGameObjectsWithInterface<IRoomDamagedHandler>((x, y) => x.RoomDamaged(this, damage));
    }

    protected override void DestroyPiece()
    {
        BroadcastToAllGameObjectsWithInterface<ISpawnEffectHandler>((x, y) => x.SpawnEffect(EffectManager.EffectType.RoomDestroyed, transform.position, 1f, 0f));
        base.DestroyPiece();
    }

    public override bool HasAnyTargetingTag(params Target.TargetTag[] tags)
    {
        foreach (Target.TargetTag tag in tags) {
            if (targetTags.Contains(tag)) {
                return true;
            }
        }
        return false;
    }

    public override bool HasAllTargetingTags(params Target.TargetTag[] tags)
    {
        foreach (Target.TargetTag tag in tags) {
            if (!targetTags.Contains(tag)) {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Rooms hang on a floor joint, not on connection points.
    /// </summary>
    public override List<ConnectionPoint> GetPoints()
    {
        return new List<ConnectionPoint>();
    }
}
