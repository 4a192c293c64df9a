// Stands in for the game's Init scene (a Unity scene file): builds in code the objects the scene holds, wired as the editor would.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static SceneKit;

/// <summary>
/// The Init scene: managers, cameras, the event system, every view's UI and the prefabs the
/// fields point at. <c>InitScene.Register()</c> makes "Init" loadable; <c>Application.LoadLevel("Init")</c>
/// (or <c>InitScene.Load()</c>) builds it.
/// </summary>
public static partial class InitScene {

    public const string Name = "Init";

    // Where the UI camera looks: far from the castle, so UI and world never share a spot.
    static readonly Vector3 UICameraPosition = new Vector3(10000f, 0f, -10f);

    // The objects of the last build, for tests.
    public static Camera mainCamera;
    public static Camera uiCamera;
    public static Canvas hudCanvas, windowCanvas, dialogCanvas, tutorialCanvas;
    public static ConstructionSingleton construction;

    public static void Register() {
        Engine.RegisterScene(Name, BuildInto);
    }

    // Registers the scene and loads it now (outside a frame) or at the end of the frame.
    public static void Load() {
        Register();
        Application.LoadLevel(Name);
    }

    // Builds the scene's objects into the scene being loaded (call it from a registered scene's build).
    public static void BuildInto() {
        launchers.Clear();
        Prefabs.Ensure();
        BuildManagers();
        BuildCameras();
        BuildWorld();
        BuildUI();
    }

    // ---- managers ----

    static void BuildManagers() {
        // NetworkManager, MessageQueue and EffectManager keep their own object across loads.
        Add<NetworkManager>(Obj("NetworkManager"));
        Add<MessageQueue>(Obj("MessageQueue"));

        GameObject managers = Obj("Managers");
        Add<LanguageController>(managers);
        Add<GameViewData>(managers);
        Add<SaveGameStateManager>(managers);
        Add<ResourceManager>(managers);
        Add<UpgradeManager>(managers);
        Add<AttackTutorial>(managers);
        AttackInventory inventory = Add<AttackInventory>(managers);
        inventory.ammoConfigs = Prefabs.AmmoConfigs();

        TutorialManager tutorial = Add<TutorialManager>(Obj("TutorialManager"));
        tutorial.phases = TutorialPhases.Build();

        EffectManager effects = Add<EffectManager>(Obj("EffectManager"));
        effects.effectPrefabs = Prefabs.EffectPrefabs();

        // No PinkertonLogging here: PinkertonLoggerWrapper makes the one instance; a second would send the saved queue twice.
        Add<InitializeHelper>(Obj("InitializeHelper"));
        Add<StoreManager>(Obj("StoreManager"));
        Add<FPS>(Obj("FPS"));
        Add<ScreenshotGrabber>(Obj("ScreenshotGrabber"));
        Add<WindZoneAdjuster>(Obj("WindZone"));

        GameObject sound = Obj("Sound");
        AudioSource source = Add<AudioSource>(sound);
        source.playOnAwake = false;
        WorldSoundPlayer player = Add<WorldSoundPlayer>(sound);
        Add<StayAlive>(sound).objectsToSave = new GameObject[0];
        player.audioSource = source;

        // The view controller last: its Start starts the game once everything above is awake.
        Add<GameViewController>(Obj("GameViewController"));
    }

    // ---- cameras ----

    static void BuildCameras() {
        GameObject main = Obj("Main Camera");
        main.tag = "MainCamera";
        main.transform.position = new Vector3(-10f, 8f, -20f);
        mainCamera = Add<Camera>(main);
        mainCamera.orthographicSize = 16f;
        Add<PinchZoom>(main);

        GameObject ui = Obj("UI Camera");
        ui.transform.position = UICameraPosition;
        uiCamera = Add<Camera>(ui);
        // One world unit per screen pixel.
        uiCamera.orthographicSize = Screen.height / 2f;
        UICamera marker = Add<UICamera>(ui);
        marker.cam = uiCamera;

        GameObject events = Obj("EventSystem");
        Add<EventSystem>(events);
        Add<MockableInputHandler>(events);
    }

    // ---- the castle's world ----

    static void BuildWorld() {
        GameObject ground = Obj("Ground", null, new Vector3(0f, -2f, 0f));
        ground.layer = LayerMask.NameToLayer("Ground");
        BoxCollider2D groundBox = Add<BoxCollider2D>(ground);
        groundBox.size = new Vector2(200f, 4f);
        Rigidbody2D groundBody = Add<Rigidbody2D>(ground);
        groundBody.isKinematic = true;
        Add<GroundPiece>(ground);

        GameObject castle = Obj("Castle");
        construction = Add<ConstructionSingleton>(castle);
        construction.roomPrefabs = Prefabs.RoomPrefabs();
        construction.piecePrefabs = Prefabs.PiecePrefabs();
        construction.castleRoot = castle.transform;
        construction.roomHudPrefab = Prefabs.roomHud;
        construction.roomOutlineHudPrefab = Prefabs.roomOutlineHud;
        Add<ConstructionValidator>(castle);

        // The edit grid of the Build view follows the camera.
        GameObject grid = Obj("EditGrid");
        EditGrid editGrid = Add<EditGrid>(grid);
        editGrid.gridPrefab = Prefabs.gridTile;
        editGrid.cameraToFollow = mainCamera;

        GameObject sky = Obj("SkyWheel", null, new Vector3(0f, 40f, 30f));
        Add<SkyWheel>(sky);
        Add<MeshFilter>(sky).sharedMesh = new Mesh();
        Add<DisableFrustumCulling>(sky);

        // The tutorial's marked places: the first defence, and the nest with its two walls.
        GameObject harpoonPlace = Obj("TutorialRoomPlacement", null, new Vector3(-4f, 2f, 0f));
        TutorialRoomPlacement harpoon = Add<TutorialRoomPlacement>(harpoonPlace);
        harpoon.targetArea = Obj("target area", harpoonPlace.transform);
        harpoon.arrows = new List<GameObject>();

        GameObject nestPlace = Obj("TutorialNestPlacement", null, new Vector3(-22f, 5f, 0f));
        TutorialRoomPlacement nest = Add<TutorialRoomPlacement>(nestPlace);
        nest.nest = true;
        nest.targetArea = Obj("target area", nestPlace.transform);
        nest.arrows = new List<GameObject> {
            Obj("arrow floor", nestPlace.transform, new Vector3(0f, -3f, 0f)),
            Obj("arrow wall", nestPlace.transform, new Vector3(-4f, -6f, 0f))
        };

        BuildLaunchers();

        // One AttackManager per attack, made when the Attack view opens.
        ViewSpawner attack = Add<ViewSpawner>(Obj("Attack"));
        attack.view = GameViewController.GameView.Attack;
        attack.prefab = Prefabs.attackManager;
    }

    // The Attack view's two launchers: the flick one throws ammo, the drop one drops troops.
    static void BuildLaunchers() {
        GameObject launchers = Obj("Launchers");
        // The flick launcher aims within ±80° of the +x axis, so it stands left of the castle.
        MakeLauncher(launchers.transform, "Flick Launcher", AerialLauncher.ControlStyle.Flick, new Vector3(-36f, 20f, 0f), new Vector3(20f, -10f, 0f));
        MakeLauncher(launchers.transform, "Drop Launcher", AerialLauncher.ControlStyle.Drop, new Vector3(0f, 30f, 0f), new Vector3(0f, -22f, 0f));
    }

    static AerialLauncher MakeLauncher(Transform parent, string name, AerialLauncher.ControlStyle style, Vector3 position, Vector3 cameraAnchor) {
        GameObject go = Obj(name, parent, position);
        // The drop area's size follows this box (AerialLauncher.Update).
        BoxCollider area = Add<BoxCollider>(Obj("area", go.transform));
        area.size = style == AerialLauncher.ControlStyle.Flick ? new Vector3(12f, 12f, 1f) : new Vector3(120f, 60f, 1f);

        AerialLauncher launcher = Add<AerialLauncher>(go);
        launcher.controlStyle = style;
        // Launch speed 5 to 40: a stone (mass 5) takes a few hits to break a room.
        launcher.startSpeed = 1f;
        launcher.minForce = 5f;
        launcher.maxForce = 40f;
        launcher.minimumAimingAngle = -80f;
        launcher.maximumAimingAngle = 80f;
        launcher.launchPosition = Obj("launch position", go.transform, new Vector3(2f, 0f, 0f)).transform;
        launcher.cameraPanAnchor = Obj("camera anchor", go.transform, cameraAnchor).transform;
        launcher.dragTransform = Obj("drag", go.transform).transform;
        launcher.guides = new List<Transform>();
        for (int i = 0; i < 10; i++) {
            launcher.guides.Add(Obj("guide " + i, go.transform).transform);
        }
        launcher.enableWhenAmmoSelected = new List<GameObject> { Obj("selected ammo", go.transform) };
        launcher.ammoStack = new List<GameObject>();
        for (int i = 0; i < 3; i++) {
            launcher.ammoStack.Add(Obj("stack " + i, go.transform));
        }
        launcher.characterAnimator = Add<Animator>(Obj("character", go.transform));
        launchers.Add(launcher);
        return launcher;
    }

    static readonly List<AerialLauncher> launchers = new List<AerialLauncher>();
}
