// Stands in for the game's prefab assets: rooms, pieces, ammo, troops, effects, HUDs and list rows, built once in code.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

/// <summary>
/// The prefabs the Init scene's fields point at. They are assets (outside the scene, kept
/// across loads and resets), built on first use. Art is a blank placeholder: the objects carry
/// their scripts, colliders and bodies, and empty models.
/// </summary>
public static class Prefabs {

    /// <summary>
    /// Set at the start of Ensure, before any builder runs, so a second call, even one made during
    /// building, returns at once and the dictionaries are filled only once per process.
    /// </summary>
    static bool built;

    /// <summary>
    /// Once Ensure has run, each of these dictionaries maps every value of its enum to one prefab.
    /// </summary>
    public static readonly Dictionary<BuildingPiece.BuildingType, BuildingPiece> rooms = new Dictionary<BuildingPiece.BuildingType, BuildingPiece>();
    public static readonly Dictionary<ConstructionPiece.PieceType, ConstructionPiece> pieces = new Dictionary<ConstructionPiece.PieceType, ConstructionPiece>();
    public static readonly Dictionary<AerialLauncher.AmmoType, GameObject> ammo = new Dictionary<AerialLauncher.AmmoType, GameObject>();
    public static readonly Dictionary<EffectManager.EffectType, GameObject> effects = new Dictionary<EffectManager.EffectType, GameObject>();

    public static UIRoomHud roomHud;
    public static UIRoomOutlineHud roomOutlineHud;
    public static GameObject gridTile;
    public static GameObject attackManager;
    public static GameObject battleLogRow;
    public static UIAmmoButton ammoButton;
    public static GameObject googleAnalytics;

    // Builds the prefabs once per process; they survive Engine.Reset as assets.
    public static void Ensure() {
        if (built) {
            return;
        }
        built = true;

        // Effects are built first because Room (for LIGHTNING_DEF) and Ammo (for the fire ball)
        // index effects[FireballExplosion]; if effects were built later, that lookup would throw
        // KeyNotFoundException.
        foreach (EffectManager.EffectType type in Enum.GetValues(typeof(EffectManager.EffectType))) {
            effects[type] = Effect(type);
        }
        // Every room type gets its own prefab, and the archer tower's case builds its arrow prefab
        // along the way.
        foreach (BuildingPiece.BuildingType type in Enum.GetValues(typeof(BuildingPiece.BuildingType))) {
            rooms[type] = Room(type);
        }
        foreach (ConstructionPiece.PieceType type in Enum.GetValues(typeof(ConstructionPiece.PieceType))) {
            pieces[type] = Piece(type);
        }
        foreach (AerialLauncher.AmmoType type in Enum.GetValues(typeof(AerialLauncher.AmmoType))) {
            ammo[type] = Ammo(type);
        }
        roomHud = RoomHud();
        roomOutlineHud = RoomOutlineHud();
        // The grid tile is an empty prefab: BeginPrefab and then EndPrefab with nothing added
        // between them.
        gridTile = EndPrefab(BeginPrefab("grid tile"));

        GameObject manager = BeginPrefab("AttackManager");
        // A battle lasts 180 seconds, which is three minutes.
        Add<AttackManager>(manager).battleLastsSeconds = 180;
        attackManager = EndPrefab(manager);

        battleLogRow = BattleLogRow();
        ammoButton = AmmoButton();

        // GoogleAnalyticsLogging loads this one by name.
        GameObject ga = BeginPrefab("GAv3");
        Add<GoogleAnalyticsV3>(ga);
        googleAnalytics = EndPrefab(ga, "GAv3");
    }

    /// <summary>
    /// Each call returns a new list, so a caller may change it without touching rooms. Its order is
    /// the dictionary's enumeration order, which Dictionary does not promise.
    /// </summary>
    public static List<BuildingPiece> RoomPrefabs() {
        Ensure();
        return new List<BuildingPiece>(rooms.Values);
    }

    public static List<ConstructionPiece> PiecePrefabs() {
        Ensure();
        return new List<ConstructionPiece>(pieces.Values);
    }

    // Ammo for the flick launcher, troops for the drop launcher.
    public static List<AttackInventory.AmmoConfig> AmmoConfigs() {
        // Builds one fresh config per ammo type on every call. useLauncher comes from IsLaunched,
        // and LauncherDragArea reads it: a type with useLauncher false, such as WARRIOR, sends
        // taps to the drop launcher, while stone and fire ball go through the flick launcher's
        // drag.
        Ensure();
        List<AttackInventory.AmmoConfig> configs = new List<AttackInventory.AmmoConfig>();
        foreach (var pair in ammo) {
            configs.Add(new AttackInventory.AmmoConfig { type = pair.Key, useLauncher = IsLaunched(pair.Key), ammoPrefab = pair.Value });
        }
        return configs;
    }

    public static List<EffectManager.EffectPrefab> EffectPrefabs() {
        Ensure();
        List<EffectManager.EffectPrefab> list = new List<EffectManager.EffectPrefab>();
        foreach (var pair in effects) {
            // Every effect is prewarmed with a count of 2.
            list.Add(new EffectManager.EffectPrefab { effectType = pair.Key, prefab = pair.Value, prewarm = 2 });
        }
        return list;
    }

    static bool IsLaunched(AerialLauncher.AmmoType type) {
        // Only these two types are flicked; every troop type, ground or flying, counts as dropped.
        return type == AerialLauncher.AmmoType.AMMO_STONE || type == AerialLauncher.AmmoType.AMMO_FIRE_BALL;
    }

    // ---- rooms ----

    static BuildingPiece Room(BuildingPiece.BuildingType type) {
        // Prefab names come from the lowercased type, for example "room nest".
        GameObject go = BeginPrefab("room " + type.ToString().ToLower());
        go.layer = LayerMask.NameToLayer("Rooms");
        BoxCollider2D box = Add<BoxCollider2D>(go);
        // 4 tall: a room at y 2 stands on the ground (top y 0); the tutorial's nest at y 5 reaches the floor at y 2.
        box.size = new Vector2(4f, 4f);
        Rigidbody2D body = Add<Rigidbody2D>(go);
        // A kinematic body is not moved by gravity or forces, so the room stays where it is
        // placed.
        body.isKinematic = true;
        Obj("model", go.transform);
        // The badge's AlwaysAbove gets a localPosition 3 up. With the 4-tall box centred on the
        // room, the box's top edge is at 2, so the badge sits one unit above it.
        Add<AlwaysAbove>(Obj("level badge", go.transform)).localPosition = new Vector3(0f, 3f, 0f);

        BuildingPiece room = Add<BuildingPiece>(go);
        room.type = type;
        // buildModeCollider is the same box as the physics collider, not a second collider.
        room.buildModeCollider = box;
        // Every room type shares these two sound keys.
        room.damagedSoundKey = "room.damaged";
        room.crashSoundKey = "room.crash";
        Add<SnappingMovableObject>(go);
        Add<Burnable>(go);

        // Adds each type's role components; a type with no case keeps only the shared components
        // above. The throne room carries two ResourceStorage components on one object, one for
        // gold and one for mana.
        switch (type) {
            case BuildingPiece.BuildingType.THRONE_ROOM:
                Add<ResourceStorage>(go).resourceType = ResourceManager.ResourceType.GOLD;
                Add<ResourceStorage>(go).resourceType = ResourceManager.ResourceType.MANA;
                break;
            case BuildingPiece.BuildingType.GOLD_GENERATOR:
                Add<ResourceGenerator>(go).resourceType = ResourceManager.ResourceType.GOLD;
                break;
            case BuildingPiece.BuildingType.MANA_GENERATOR:
                Add<ResourceGenerator>(go).resourceType = ResourceManager.ResourceType.MANA;
                break;
            case BuildingPiece.BuildingType.GOLD_STORAGE:
                Add<ResourceStorage>(go).resourceType = ResourceManager.ResourceType.GOLD;
                break;
            case BuildingPiece.BuildingType.MANA_STORAGE:
                Add<ResourceStorage>(go).resourceType = ResourceManager.ResourceType.MANA;
                break;
            case BuildingPiece.BuildingType.SLEEPING_QUARTERS:
                Add<TroopHousing>(go);
                break;
            case BuildingPiece.BuildingType.NEST:
                Add<TroopHousing>(go);
                // The nest both houses and trains, and linkCapacityWithHousing is set only here.
                // Armory and alchemist get a trainer without housing.
                Add<TroopTrainer>(go).linkCapacityWithHousing = true;
                break;
            case BuildingPiece.BuildingType.ARMORY:
            case BuildingPiece.BuildingType.ALCHEMIST:
                Add<TroopTrainer>(go);
                break;
            case BuildingPiece.BuildingType.ARCHERS_TOWER:
                ArchersTower archers = Add<ArchersTower>(go);
                // Arrow builds a fresh arrow prefab on each call, and only this case calls it. The
                // bow pivots 1.5 above the room's centre and launches from its own origin.
                archers.ammo = Arrow();
                archers.launcherToAim = Obj("bow", go.transform, new Vector3(0f, 1.5f, 0f));
                archers.launchTransform = Obj("launch", archers.launcherToAim.transform).transform;
                break;
            case BuildingPiece.BuildingType.HARPOON_DEF:
                // HarpoonDef.FireAtTarget reads a FireBall on its ammo.
                Defence(Add<HarpoonDef>(go)).ammo = PosTarget<FireBall>("harpoon");
                break;
            case BuildingPiece.BuildingType.FIRE_DEF:
                // FireDef and IceDef get positional ammo of their matching type, each with the
                // 10-second Lifetime that PosTarget adds.
                Defence(Add<FireDef>(go)).ammo = PosTarget<FireBall>("fire def ball");
                break;
            case BuildingPiece.BuildingType.ICE_DEF:
                Defence(Add<IceDef>(go)).ammo = PosTarget<IceBall>("ice def ball");
                break;
            case BuildingPiece.BuildingType.LIGHTNING_DEF:
                // The lightning defence gets no ammo prefab; it reuses the fireball explosion
                // effect, which has to exist by now.
                Defence(Add<LightningDef>(go)).effectPrefab = effects[EffectManager.EffectType.FireballExplosion];
                break;
        }
        // The BuildingPiece is fetched from the object EndPrefab returns rather than taken from
        // the local room reference.
        return EndPrefab(go).GetComponent<BuildingPiece>();
    }

    // A defence's turret: a pivot that aims and the point it fires from.
    static T Defence<T>(T defence) where T : ShootingDefense {
        // Builds a turret pivot 1.5 above the defence, a barrel under it and a launch point 1 unit
        // along the barrel's x axis. TurretAnimator then takes the turret as its z pivot, the
        // barrel as its x pivot and the launch point as its firing transform. The defence is
        // returned so that callers can set ammo or effectPrefab in the same expression.
        GameObject turret = Obj("turret", defence.transform, new Vector3(0f, 1.5f, 0f));
        GameObject barrel = Obj("barrel", turret.transform);
        defence.launcherToAim = turret;
        defence.launchTransform = Obj("launch", barrel.transform, new Vector3(1f, 0f, 0f)).transform;
        // The model animator sits on its own child under the turret, so it turns with the turret.
        defence.modelAnimator = Add<Animator>(Obj("model animator", turret.transform));
        TurretAnimator aim = Add<TurretAnimator>(turret);
        aim.shootingDefense = defence;
        aim.zPivot = turret.transform;
        aim.xPivot = barrel.transform;
        aim.firingTransform = defence.launchTransform;
        return defence;
    }

    // ---- pieces ----

    static ConstructionPiece Piece(ConstructionPiece.PieceType type) {
        GameObject go = BeginPrefab("piece " + type.ToString().ToLower());
        go.layer = LayerMask.NameToLayer("Pieces");
        BoxCollider2D box = Add<BoxCollider2D>(go);
        // The box is half a unit wide and one tall, and ScalableCollider is given this same box.
        box.size = new Vector2(0.5f, 1f);
        Rigidbody2D body = Add<Rigidbody2D>(go);
        body.isKinematic = true;
        ScalableCollider scalable = Add<ScalableCollider>(go);
        scalable.collider2D = box;

        GameObject model = Obj("model", go.transform);
        PieceModelPlacer placer = Add<PieceModelPlacer>(model);
        // Three levels, each with four length configs (2, 4, 6 and 8), and each length with four
        // models (mint, damaged, roof, build mode), which makes 3 × 4 × 4 = 48 model objects per
        // piece. Paths read like model/level 2/length 6/roof.
        placer.levelConfigs = new PieceModelPlacer.PieceLevelConfig[3];
        for (int level = 0; level < placer.levelConfigs.Length; level++) {
            Transform lt = Obj("level " + (level + 1), model.transform).transform;
            placer.levelConfigs[level] = new PieceModelPlacer.PieceLevelConfig {
                piece1 = Models(lt, "2"), piece2 = Models(lt, "4"), piece3 = Models(lt, "6"), piece4 = Models(lt, "8")
            };
        }

        ConstructionPiece piece = Add<ConstructionPiece>(go);
        piece.type = type;
        piece.pieceCollider = box;
        piece.placer = placer;
        // Wood and stone have sounds (src/Resources/AudioConfigurations.xml).
        if (type == ConstructionPiece.PieceType.WOOD || type == ConstructionPiece.PieceType.STONE) {
            // For WOOD the keys become "wood.damaged" and "wood.crash"; other piece types get no
            // sound key here.
            piece.damagedSoundKey = type.ToString().ToLower() + ".damaged";
            piece.crashSoundKey = type.ToString().ToLower() + ".crash";
        }
        // The placer was made before the piece, so its back-reference can only be filled once the
        // piece exists.
        placer.piece = piece;
        // Only wood gets a Burnable.
        if (type == ConstructionPiece.PieceType.WOOD) {
            Add<Burnable>(go);
        }
        return EndPrefab(go).GetComponent<ConstructionPiece>();
    }

    /// <summary>
    /// Creates a "length N" holder under the level and four sibling models below it, one for each
    /// field of the damage config.
    /// </summary>
    static PieceModelPlacer.PieceDamageConfig Models(Transform parent, string length) {
        Transform t = Obj("length " + length, parent).transform;
        return new PieceModelPlacer.PieceDamageConfig {
            mintCondition = Obj("mint", t),
            damaged = Obj("damaged", t),
            roof = Obj("roof", t),
            buildMode = Obj("build mode", t)
        };
    }

    // ---- ammo and troops ----

    static GameObject Ammo(AerialLauncher.AmmoType type) {
        // Stone is a plain projectile and the fire ball adds IgnitingAmmo. Warrior, wizard and
        // yeti arrive by parachute, the dragon is a DragonController, and any other value falls to
        // the default FlyingSoldierController. Both soldier cases at the end build flying troops.
        switch (type) {
            case AerialLauncher.AmmoType.AMMO_STONE:
                return Shot("stone", type);
            case AerialLauncher.AmmoType.AMMO_FIRE_BALL: {
                // ShotObject leaves the prefab open, so IgnitingAmmo can be added before EndPrefab
                // closes it; Shot is the same call with nothing added.
                GameObject go = ShotObject("fire ball", type);
                Add<IgnitingAmmo>(go).hitEffect = effects[EffectManager.EffectType.FireballExplosion];
                return EndPrefab(go);
            }
            case AerialLauncher.AmmoType.WARRIOR:
            case AerialLauncher.AmmoType.WIZARD:
            case AerialLauncher.AmmoType.YETI: {
                // Dropped by parachute, it lands as a soldier.
                GameObject go = BeginPrefab("para " + type.ToString().ToLower());
                Add<BoxCollider2D>(go).size = new Vector2(1f, 1f);
                // The parachute body keeps its default gravity, unlike the flying troops.
                Add<Rigidbody2D>(go);
                ParaAmmo para = Add<ParaAmmo>(go);
                para.type = type;
                para.soldierPrefab = Soldier<SoldierBaseController>(type, false);
                return EndPrefab(go);
            }
            case AerialLauncher.AmmoType.DRAGON:
                return Soldier<DragonController>(type, true);
            default:
                return Soldier<FlyingSoldierController>(type, true);
        }
    }

    static GameObject ShotObject(string name, AerialLauncher.AmmoType type) {
        GameObject go = BeginPrefab(name);
        Add<BoxCollider2D>(go).size = new Vector2(0.8f, 0.8f);
        Add<Rigidbody2D>(go);
        Add<Projectile>(go).type = type;
        return go;
    }

    static GameObject Shot(string name, AerialLauncher.AmmoType type) {
        return EndPrefab(ShotObject(name, type));
    }

    static GameObject Arrow() {
        GameObject go = BeginPrefab("arrow");
        Add<BoxCollider2D>(go).size = new Vector2(0.6f, 0.1f);
        Add<Rigidbody2D>(go);
        Add<Arrow>(go);
        // Arrows expire after 5 seconds, half the 10 seconds that PosTarget gives positional ammo.
        Add<Lifetime>(go).lifetime = 5f;
        return EndPrefab(go);
    }

    static GameObject PosTarget<T>(string name) where T : PosTargetAmmoBase {
        GameObject go = BeginPrefab(name);
        Add<T>(go);
        Add<Lifetime>(go).lifetime = 10f;
        return EndPrefab(go);
    }

    /// <summary>
    /// Builds a troop on the Soldier layer; flying troops get a gravityScale of 0, so they are not
    /// pulled down.
    /// </summary>
    static GameObject Soldier<T>(AerialLauncher.AmmoType type, bool flying) where T : SoldierBaseController {
        GameObject go = BeginPrefab("troop " + type.ToString().ToLower());
        go.layer = LayerMask.NameToLayer("Soldier");
        Add<BoxCollider2D>(go).size = new Vector2(1f, 1f);
        Rigidbody2D body = Add<Rigidbody2D>(go);
        if (flying) {
            body.gravityScale = 0f;
        }
        GameObject model = Obj("model", go.transform);
        Animator modelAnimator = Add<Animator>(model);
        T soldier = Add<T>(go);
        soldier.type = type;
        // For ground troops T is SoldierBaseController itself, so both casts give null and only
        // the body, collider and model are set. A DragonController goes through the flyer block
        // only if it derives from FlyingSoldierController, because the two checks are independent.
        FlyingSoldierController flyer = soldier as FlyingSoldierController;
        if (flyer != null) {
            flyer.modelAnimator = modelAnimator;
            flyer.modelTransform = model.transform;
            flyer.damageRadius = 2f;
            flyer.attackDelay = 0.3f;
            // The breath particle system is a child of the model, so it moves with it.
            flyer.projectile = Add<ParticleSystem>(Obj("breath", model.transform));
            // The flyers are all dragons (whelps included).
            flyer.attackSoundKey = "dragon.attack";
            flyer.hitSoundKey = "dragon.hit";
        }
        DragonController dragon = soldier as DragonController;
        if (dragon != null) {
            dragon.graphics = model;
            // A linear drag of 3 slows the dragon's body whenever no force drives it.
            body.drag = 3f;
        }
        return EndPrefab(go);
    }

    // ---- effects ----

    static GameObject Effect(EffectManager.EffectType type) {
        // Names use the enum name as it is, for example "effect GoldLooted", without lowercasing.
        GameObject go = BeginPrefab("effect " + type);
        Add<Animator>(go);
        // Only the gold and mana loot effects get a CountableEffectInstance.
        bool counted = type == EffectManager.EffectType.GoldLooted || type == EffectManager.EffectType.ManaLooted;
        EffectInstance effect = counted ? Add<CountableEffectInstance>(go) : Add<EffectInstance>(go);
        ParticleSystem particles = Add<ParticleSystem>(Obj("particles", go.transform));
        // The effect and its ParticleAnimationPlayer get separate lists that hold the same single
        // particle system.
        effect.particleSystems = new List<ParticleSystem> { particles };
        Add<ParticleAnimationPlayer>(go).particleSystems = new List<ParticleSystem> { particles };
        return EndPrefab(go);
    }

    // ---- HUDs, rows and buttons ----

    static UIRoomHud RoomHud() {
        GameObject go = BeginUIPrefab("room hud", new Vector2(120f, 80f));
        Add<Animator>(go);
        UIRoomHud hud = Add<UIRoomHud>(go);
        Transform t = go.transform;
        hud.buildingBar = Picture("building bar", t, new Vector2(0f, 20f), new Vector2(100f, 12f));
        // Unlike the inspect window's bar, this Shown call gets no animator and no single key; the
        // two names go into anyOf instead.
        InitScene.Shown(go, null, hud.buildingBar.gameObject, null).anyOf = new[] { "building", "injured" };
        hud.buildingLabel = Label("building label", t, new Vector2(0f, 38f), "", 120f);
        hud.timeLabel = Label("time label", t, new Vector2(0f, 2f), "", 120f);
        // The gold and mana pictures overlap at (-30, -20), left of the amount label at x 10.
        hud.goldLabel = Picture("gold", t, new Vector2(-30f, -20f), new Vector2(20f, 20f));
        hud.manaLabel = Picture("mana", t, new Vector2(-30f, -20f), new Vector2(20f, 20f));
        hud.resourceAmountLabel = Label("amount", t, new Vector2(10f, -20f), "", 80f);
        hud.holdTimer = Picture("hold timer", t, new Vector2(0f, -40f), new Vector2(30f, 30f));
        hud.goldParticleSystem = Add<ParticleSystem>(Obj("gold particles", t));
        hud.manaParticleSystem = Add<ParticleSystem>(Obj("mana particles", t));
        return EndPrefab(go).GetComponent<UIRoomHud>();
    }

    static UIRoomOutlineHud RoomOutlineHud() {
        // Sized 4 by 3 with its own Canvas; the four same-sized pictures below overlap across it,
        // covering placed or misplaced, each finished or in progress.
        GameObject go = BeginUIPrefab("room outline hud", new Vector2(4f, 3f));
        Add<Animator>(go);
        Canvas canvas = Add<Canvas>(go);
        UIRoomOutlineHud hud = Add<UIRoomOutlineHud>(go);
        hud.canvas = canvas;
        hud.placed = Picture("placed", go.transform, Vector2.zero, new Vector2(4f, 3f));
        hud.misplaced = Picture("misplaced", go.transform, Vector2.zero, new Vector2(4f, 3f));
        hud.placedWip = Picture("placed wip", go.transform, Vector2.zero, new Vector2(4f, 3f));
        hud.misplacedWip = Picture("misplaced wip", go.transform, Vector2.zero, new Vector2(4f, 3f));
        return EndPrefab(go).GetComponent<UIRoomOutlineHud>();
    }

    static GameObject BattleLogRow() {
        // Columns across the 640-wide row, from left to right: new marker at -310, attacker at
        // -220, outcome at -40, gold at 80, mana at 180 and when at 270.
        GameObject go = BeginUIPrefab("battle log row", new Vector2(640f, 60f));
        UIBattleLogRow row = Add<UIBattleLogRow>(go);
        Transform t = go.transform;
        row.attacker = Label("attacker", t, new Vector2(-220f, 0f));
        row.outcome = Label("outcome", t, new Vector2(-40f, 0f), "", 120f);
        row.stolenGold = Label("gold", t, new Vector2(80f, 0f), "", 100f);
        row.stolenMana = Label("mana", t, new Vector2(180f, 0f), "", 100f);
        row.when = Label("when", t, new Vector2(270f, 0f), "", 100f);
        row.newMarker = Picture("new", t, new Vector2(-310f, 0f), new Vector2(12f, 12f)).gameObject;
        return EndPrefab(go);
    }

    static UIAmmoButton AmmoButton() {
        GameObject go = BeginUIPrefab("ammo button", new Vector2(90f, 90f));
        // The Image gives the Button a raycast target, and the button's click is bound to OnClick
        // further down.
        Add<Image>(go);
        Button button = Add<Button>(go);
        Add<Animator>(go);
        UIAmmoButton ammoButton = Add<UIAmmoButton>(go);
        ammoButton.label = Label("label", go.transform, new Vector2(0f, 25f), "", 90f);
        ammoButton.count = Label("count", go.transform, new Vector2(0f, -25f), "", 90f);
        ammoButton.sprite = Picture("icon", go.transform, Vector2.zero, new Vector2(50f, 50f));
        // The selected bar, 80 by 6, sits under the icon at y -45.
        ammoButton.selected = Picture("selected", go.transform, new Vector2(0f, -45f), new Vector2(80f, 6f));
        button.onClick.AddListener(ammoButton.OnClick);
        return EndPrefab(go).GetComponent<UIAmmoButton>();
    }

    // A PvE level's button in the target list (a scene object, one per level).
    public static UILevelButton NewLevelButton(Transform parent, int index, Vector2 pos) {
        // Not a prefab: each call builds one button directly under parent and tags it with its
        // level index.
        Button button = Button("level button " + index, parent, pos, new Vector2(110f, 70f));
        UILevelButton level = Add<UILevelButton>(button.gameObject);
        level.levelIndex = index;
        level.nameLabel = Label("name", button.transform, new Vector2(0f, 20f), "", 110f);
        level.stars = new List<GameObject>();
        for (int i = 0; i < 3; i++) {
            // Three stars at x -25, 0 and 25 on y -20.
            level.stars.Add(Picture("star " + i, button.transform, new Vector2(-25f + i * 25f, -20f), new Vector2(20f, 20f)).gameObject);
        }
        level.icons = new List<GameObject>();
        // One icon per LevelIconType value; all of them are stacked at the centre at 40 by 40.
        foreach (UILevelButton.LevelIconType icon in Enum.GetValues(typeof(UILevelButton.LevelIconType))) {
            level.icons.Add(Picture(icon.ToString().ToLower(), button.transform, Vector2.zero, new Vector2(40f, 40f)).gameObject);
        }
        // The locked mark sits at the button's top right, at (40, 25).
        level.lockedMark = Picture("locked", button.transform, new Vector2(40f, 25f), new Vector2(16f, 16f)).gameObject;
        button.onClick.AddListener(level.OnClick);
        return level;
    }
}
