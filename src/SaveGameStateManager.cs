/*
 * Moves the castle between scene objects and XML: on view changes it rebuilds the scene from
 * StaticGameUtility.castleData and economyData (the player's own castle) or from targetCastle.data
 * (an attack), and on saves it reads rooms, pieces, housings, trainers and generators back into
 * those same static fields. The shown state and the ownCastleStale and buildUnsaved flags decide
 * whether a view change tears the scene down and rebuilds it. Economy entries point at rooms by
 * integer id, held in roomIds while a castle stands and reset by ClearCastle, so an economy has to
 * be collected before the castle is cleared. A changed economy is written as XML to the persistent
 * data path and, when asked, sent through NetworkManager, either at once by FlushChanges or from
 * Update after autoSaveInterval seconds.
 */
using UnityEngine;
using System;
using System.IO;
using System.ComponentModel;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

/// <summary>
/// Keeps the castle and the economy: builds the castle's rooms and pieces when a castle view opens
/// (the player's own in Main/Build/Validate, the target in Attack), collects them back into
/// ConstructionData and EconomyData, and saves both locally and to the server.
/// Rooms carry an id so that the economy's housings, trainers and generators find their room.
/// </summary>
public class SaveGameStateManager : MonoBehaviour, IViewTransitionHandler
{
    #region data

    [XmlRoot("ConstructionData")]
    public class ConstructionData {
        /// <summary>
        /// With XmlElement on the lists, each room and piece is written as a repeated room or piece
        /// element straight under the root, with no wrapping list element.
        /// </summary>
        [XmlElement("room")] public List<RoomData> rooms = new List<RoomData>();
        [XmlElement("piece")] public List<PieceData> pieces = new List<PieceData>();
    }

    /// <summary>
    /// A room: its position, level and the start of a running construction or upgrade (0: none).
    /// </summary>
    public class RoomData {
        [XmlAttribute] public int id;
        [XmlAttribute] public BuildingPiece.BuildingType type;
        /// <summary>
        /// XmlSerializer leaves out an attribute whose value equals its DefaultValue, and on
        /// reading a missing attribute keeps the field initializer, so the two must match: level 1
        /// is written with no level attribute and reads back as 1 only because the initializer is
        /// also 1.
        /// </summary>
        [XmlAttribute, DefaultValue(1)] public int level = 1;
        [XmlAttribute] public float x;
        [XmlAttribute] public float y;
        /// <summary>
        /// CollectConstructionData writes 0 for a built room and for a room not upgrading, so these
        /// attributes are left out of the XML in the usual case.
        /// </summary>
        [XmlAttribute, DefaultValue(0d)] public double buildingStarted;
        [XmlAttribute, DefaultValue(0d)] public double upgradeStarted;
    }

    /// <summary>
    /// A wall piece between two grid points.
    /// </summary>
    public class PieceData {
        [XmlAttribute] public ConstructionPiece.PieceType type;
        [XmlAttribute, DefaultValue(1)] public int level = 1;
        [XmlAttribute] public float startX;
        [XmlAttribute] public float startY;
        [XmlAttribute] public float endX;
        [XmlAttribute] public float endY;
    }

    /// <summary>
    /// The three resource attributes are filled only by SaveEconomyData; CollectEconomyData leaves
    /// them at 0.
    /// </summary>
    [XmlRoot("EconomyData")]
    public class EconomyData {
        [XmlAttribute] public int gold;
        [XmlAttribute] public int mana;
        [XmlAttribute] public int crystal;
        [XmlElement("housing")] public List<TroopHousingData> troopHousings = new List<TroopHousingData>();
        [XmlElement("trainer")] public List<TrainerData> trainers = new List<TrainerData>();
        [XmlElement("generator")] public List<GeneratorData> generators = new List<GeneratorData>();
    }

    public class TroopHousingData {
        /// <summary>
        /// Matches a RoomData.id of the same castle; ApplyEconomy finds the room through GetRoom.
        /// </summary>
        [XmlAttribute] public int room;
        [XmlElement("troop")] public List<AerialLauncher.AmmoType> housedTroops = new List<AerialLauncher.AmmoType>();
    }

    /// <summary>
    /// A trainer's queue; started is when the head unit began (INF: the clock is stopped).
    /// </summary>
    public class TrainerData {
        [XmlAttribute] public int room;
        /// <summary>
        /// Has no DefaultValue, so it is always written, including the stopped-clock value.
        /// </summary>
        [XmlAttribute] public double started = double.PositiveInfinity;
        [XmlElement("troop")] public List<AerialLauncher.AmmoType> queue = new List<AerialLauncher.AmmoType>();
    }

    /// <summary>
    /// A generator's stock as it was at time (Unix seconds).
    /// </summary>
    public class GeneratorData {
        [XmlAttribute] public int room;
        /// <summary>
        /// The stock and the time are taken in the same CollectEconomyData pass, so they describe
        /// one moment.
        /// </summary>
        [XmlAttribute] public float stock;
        [XmlAttribute] public double time;
    }

    /// <summary>
    /// A null or empty string gives default(T), which is null for these classes, and callers
    /// replace it with a new instance; XML that does not match T makes Deserialize throw.
    /// </summary>
    public static T ParseXMLData<T>(string xml) {
        if (string.IsNullOrEmpty(xml)) {
            return default(T);
        }
        XmlSerializer serializer = new XmlSerializer(typeof(T));
        using (StringReader reader = new StringReader(xml)) {
            return (T)serializer.Deserialize(reader);
        }
    }

    public static ConstructionData ParseStringToConstructionData(string xml) {
        return ParseXMLData<ConstructionData>(xml);
    }

    /// <summary>
    /// The empty namespace mapping keeps the xsi and xsd declarations off the root, and
    /// OmitXmlDeclaration drops the xml header line, so the output starts with the root element.
    /// </summary>
    public static string ToXml<T>(T data) {
        XmlSerializer serializer = new XmlSerializer(typeof(T));
        XmlSerializerNamespaces noNamespaces = new XmlSerializerNamespaces();
        noNamespaces.Add(string.Empty, string.Empty);
        XmlWriterSettings settings = new XmlWriterSettings() { Indent = true, OmitXmlDeclaration = true };
        using (StringWriter text = new StringWriter()) {
            // The XmlWriter is disposed before text.ToString is read; disposing flushes what it
            // still buffers, and reading earlier could return incomplete XML.
            using (XmlWriter writer = XmlWriter.Create(text, settings)) {
                serializer.Serialize(writer, data, noNamespaces);
            }
            return text.ToString();
        }
    }

    #endregion

    /// <summary>
    /// Both names are relative to Application.persistentDataPath through LocalPath.
    /// </summary>
    public const string castleFile = "castle.xml";
    public const string economyFile = "economy.xml";
    // A new player without a save starts from these (Resources).
    public const string starterCastle = "StarterCastle";
    public const string starterEconomy = "StarterEconomy";
    // Seconds between saves of a changed economy while playing.
    public float autoSaveInterval = 10f;

    enum ShownCastle { None, Own, Target }

    /// <summary>
    /// Set by Awake; GetSingleton finds the component in the scene if Awake has not run yet.
    /// </summary>
    static SaveGameStateManager singleton;

    ShownCastle shown = ShownCastle.None;
    /// <summary>
    /// Compared by reference in OnDisplayNewUI, so a different target object forces a rebuild even
    /// when its data is equal.
    /// </summary>
    StaticGameUtility.CastleToAttack shownTarget;
    /// <summary>
    /// Set when a target castle replaces the own one or an attack is saved away from it; the next
    /// Main, Build or Validate view then rebuilds the own castle.
    /// </summary>
    bool ownCastleStale;
    /// <summary>
    /// True from entering Build until the castle is saved or rebuilt; only a direct Build to Main
    /// change reads it.
    /// </summary>
    bool buildUnsaved;
    bool economyDirty;
    /// <summary>
    /// Time.realtimeSinceStartup of the last economy save; starting at 0 means a change made more
    /// than autoSaveInterval seconds after launch is saved on the next frame.
    /// </summary>
    float lastEconomySave;
    /// <summary>
    /// Ids start at 1, so a saved id of 0 or below counts as missing and gets a fresh one.
    /// </summary>
    int nextRoomId = 1;
    Dictionary<BuildingPiece, int> roomIds = new Dictionary<BuildingPiece, int>();
    /// <summary>
    /// Snapshot of all three resources on entering Build, put back when the edits are dropped.
    /// </summary>
    Dictionary<ResourceManager.ResourceType, int> resourcesBeforeBuild = new Dictionary<ResourceManager.ResourceType, int>();

    public static SaveGameStateManager GetSingleton() {
        if (singleton == null) {
            singleton = FindObjectOfType<SaveGameStateManager>();
        }
        return singleton;
    }

    void Awake() {
        singleton = this;
    }

    void OnDestroy() {
        if (singleton == this) {
            singleton = null;
        }
    }

    /// <summary>
    /// ResourceManager.GetCapacity reads this to decide whether storages in the scene belong to the
    /// player.
    /// </summary>
    public bool IsOwnCastleShown() {
        return shown == ShownCastle.Own;
    }

    /// <summary>
    /// Example: interval 10, last save at 100 s, a change at 105 s; the economy is saved on the
    /// first frame after 110 s. Real time is used, so a changed timeScale does not delay saves.
    /// </summary>
    void Update() {
        if (economyDirty && Time.realtimeSinceStartup - lastEconomySave > autoSaveInterval) {
            SaveEconomyData(true);
        }
    }

    #region views

    public void OnHideViewUI(GameViewController.GameView view, GameViewController.GameView nextView, bool showTransitionUI) {
        // What changed in the own castle is kept before another castle replaces it.
        if (shown == ShownCastle.Own && nextView == GameViewController.GameView.Attack) {
            StaticGameUtility.economyData = CollectEconomyData();
            FlushChanges();
        }
    }

    public void OnDisplayNewUI(GameViewController.GameView view, GameViewController.GameView oldView, bool showTransitionUI) {
        switch (view) {
        case GameViewController.GameView.Main:
        case GameViewController.GameView.Build:
        case GameViewController.GameView.Validate:
            // Leaving Build without validating drops the unsaved edits and gives back what they
            // cost (only building spends resources there).
            bool discard = view == GameViewController.GameView.Main && oldView == GameViewController.GameView.Build && buildUnsaved;
            // Example: entering Build with 500 gold and building for 200 leaves 300; going back to
            // Main without validating sets 500 again and rebuilds from castleData, which lacks the
            // unsaved room.
            if (discard) {
                foreach (KeyValuePair<ResourceManager.ResourceType, int> pair in resourcesBeforeBuild) {
                    StaticGameUtility.SetResource(pair.Key, pair.Value);
                }
                OnEconomyChanged();
            }
            // ShowOwnCastle sets buildUnsaved to false, so the Build snapshot below has to come
            // after this rebuild.
            if (shown != ShownCastle.Own || ownCastleStale || discard) {
                ShowOwnCastle();
            }
            if (view == GameViewController.GameView.Build) {
                buildUnsaved = true;
                resourcesBeforeBuild.Clear();
                foreach (ResourceManager.ResourceType type in Enum.GetValues(typeof(ResourceManager.ResourceType))) {
                    resourcesBeforeBuild[type] = StaticGameUtility.GetResource(type);
                }
            }
            break;
        case GameViewController.GameView.Attack:
            // Only the Attack view builds a target; any other view leaves the scene as it is.
            if (shown != ShownCastle.Target || shownTarget != StaticGameUtility.targetCastle) {
                ShowTargetCastle();
            }
            break;
        }
    }

    /// <summary>
    /// Builds the player's castle from StaticGameUtility; with no data yet it is read from the
    /// local save when offline, else from the starter castle.
    /// </summary>
    public void ShowOwnCastle() {
        // With networking enabled nothing is loaded here, and a castleData still null leaves the
        // scene untouched and shown unchanged.
        if (StaticGameUtility.castleData == null && !GameEditorSettings.NETWORKING_ENABLED) {
            LoadLocal();
        }
        if (StaticGameUtility.castleData == null) {
            return;
        }
        // A castle rebuilt in place keeps its troops, queues and stocks.
        if (shown == ShownCastle.Own) {
            // Collected before ClearCastle resets roomIds, so the housings, queues and stocks
            // still point at ids that BuildCastle gives back to the same rooms.
            StaticGameUtility.economyData = CollectEconomyData();
        }
        ClearCastle();
        BuildCastle(StaticGameUtility.castleData);
        Debug.Log("Own castle built: " + BuildingPiece.GetAllBuildings().Count + " rooms, " + ConstructionPiece.GetAllPieces().Count + " pieces");
        // An empty economy has no housings, trainers or generators, so ApplyEconomy changes
        // nothing; the resource values in StaticGameUtility are not touched here.
        if (StaticGameUtility.economyData == null) {
            StaticGameUtility.economyData = new EconomyData();
        }
        ApplyEconomy(StaticGameUtility.economyData);
        StaticGameUtility.castleLevel = BuildingPiece.GetThroneRoomLevel();
        shown = ShownCastle.Own;
        shownTarget = null;
        ownCastleStale = false;
        buildUnsaved = false;
    }

    public void ShowTargetCastle() {
        StaticGameUtility.CastleToAttack target = StaticGameUtility.targetCastle;
        if (target == null || target.data == null) {
            return;
        }
        // Without this, troops trained or housed since the last save would be missing from the
        // economy the attack draws on.
        if (shown == ShownCastle.Own) {
            // The attack takes its troops from the economy as it stands now.
            StaticGameUtility.economyData = CollectEconomyData();
            FlushChanges();
        }
        ClearCastle();
        BuildCastle(target.data);
        Debug.Log("Target castle built: " + BuildingPiece.GetAllBuildings().Count + " rooms, " + ConstructionPiece.GetAllPieces().Count + " pieces");
        shown = ShownCastle.Target;
        shownTarget = target;
        // The scene now holds the target, so the own castle must be built again before it is
        // shown.
        ownCastleStale = true;
    }

    /// <summary>
    /// Removes every room, piece and connection point at once, so a castle can be built in the
    /// same frame.
    /// </summary>
    public void ClearCastle() {
        // DestroyImmediate removes the objects now; Destroy would wait for the end of the frame,
        // and BuildCastle's counts and GetCapacity's storage search would still find the old
        // castle.
        foreach (ConstructionPiece piece in ConstructionPiece.GetAllPieces()) {
            if (piece != null) {
                DestroyImmediate(piece.gameObject);
            }
        }
        foreach (ConnectionPoint point in FindObjectsOfType<ConnectionPoint>()) {
            if (point != null) {
                DestroyImmediate(point.gameObject);
            }
        }
        foreach (BuildingPiece building in BuildingPiece.GetAllBuildings()) {
            if (building != null) {
                DestroyImmediate(building.gameObject);
            }
        }
        // Room ids only live as long as their castle; a new castle takes them again from its data.
        roomIds.Clear();
        nextRoomId = 1;
        shown = ShownCastle.None;
        shownTarget = null;
    }

    /// <summary>
    /// Rooms first, the throne room before the others, so that their limits read its level; then
    /// the pieces between their points.
    /// </summary>
    void BuildCastle(ConstructionData data) {
        // Without ConstructionSingleton the scene stays empty, yet the callers still go on to mark
        // the castle as shown.
        ConstructionSingleton construction = ConstructionSingleton.GetSingleton();
        if (construction == null) {
            Debug.LogError("No ConstructionSingleton to build the castle with");
            return;
        }
        List<RoomData> rooms = new List<RoomData>(data.rooms);
        // Sort key 0 for the throne room and 1 for every other room, so the throne room is built
        // first.
        rooms.Sort((a, b) => (a.type == BuildingPiece.BuildingType.THRONE_ROOM ? 0 : 1).CompareTo(b.type == BuildingPiece.BuildingType.THRONE_ROOM ? 0 : 1));
        // nextRoomId is raised above the largest saved id before any room is placed. Example: ids
        // 3, 0 and 7 give nextRoomId 8, so the id-0 room gets 8 and a room added later gets 9.
        foreach (RoomData room in rooms) {
            nextRoomId = Mathf.Max(nextRoomId, room.id + 1);
        }
        foreach (RoomData room in rooms) {
            GameObject prefab = construction.GetRoomPrefab(room.type);
            if (prefab == null) {
                Debug.LogWarning("No prefab for room " + room.type);
                continue;
            }
            GameObject go = (GameObject)Instantiate(prefab);
            if (construction.castleRoot != null) {
                go.transform.SetParent(construction.castleRoot);
            }
            // Only x and y come from the save; depth is the prefab's own z.
            go.transform.position = new Vector3(room.x, room.y, prefab.transform.position.z);
            go.SetActive(true);
            BuildingPiece building = go.GetComponent<BuildingPiece>();
            int maxLevel = Configurations.GetSingleton().MaxLevel(room.type);
            // Example: a saved level 9 with a maximum of 5 is built at 5, and a level 0 at 1.
            building.SetLoadedState(Mathf.Clamp(room.level, 1, maxLevel), room.buildingStarted, room.upgradeStarted);
            roomIds[building] = room.id > 0 ? room.id : nextRoomId++;
        }
        foreach (PieceData piece in data.pieces) {
            if (construction.GetPiecePrefab(piece.type) == null) {
                Debug.LogWarning("No prefab for piece " + piece.type);
                continue;
            }
            int level = Mathf.Clamp(piece.level, 1, Configurations.GetSingleton().MaxLevel(piece.type));
            // The piece is placed between its saved end points, and a placed piece may turn into a
            // roof after the check.
            ConstructionPiece placed = construction.PlacePiece(piece.type, level, new Vector3(piece.startX, piece.startY, 0), new Vector3(piece.endX, piece.endY, 0));
            if (placed != null) {
                placed.CheckAndMaybeConvertToRoof();
            }
        }
    }

    /// <summary>
    /// Rooms placed since the castle was built have no id yet and get the next free one the first
    /// time they are collected.
    /// </summary>
    int GetRoomId(BuildingPiece building) {
        int id;
        if (!roomIds.TryGetValue(building, out id)) {
            id = nextRoomId++;
            roomIds[building] = id;
        }
        return id;
    }

    /// <summary>
    /// Linear search; keys of destroyed rooms compare equal to null under Unity's object check and
    /// are skipped.
    /// </summary>
    BuildingPiece GetRoom(int id) {
        foreach (KeyValuePair<BuildingPiece, int> pair in roomIds) {
            if (pair.Value == id && pair.Key != null) {
                return pair.Key;
            }
        }
        return null;
    }

    /// <summary>
    /// Puts the saved troops, queues and stocks into the rooms that were just built.
    /// </summary>
    void ApplyEconomy(EconomyData economy) {
        // An entry whose room or component is missing is skipped, so it is absent from the next
        // CollectEconomyData and drops out of the save.
        foreach (TroopHousingData data in economy.troopHousings) {
            BuildingPiece room = GetRoom(data.room);
            TroopHousing housing = room != null ? room.GetComponentInChildren<TroopHousing>() : null;
            if (housing != null) {
                housing.housedTroops = new List<AerialLauncher.AmmoType>(data.housedTroops);
            }
        }
        foreach (TrainerData data in economy.trainers) {
            BuildingPiece room = GetRoom(data.room);
            TroopTrainer trainer = room != null ? room.GetComponentInChildren<TroopTrainer>() : null;
            if (trainer == null) {
                continue;
            }
            trainer.trainingQueue = new List<AerialLauncher.AmmoType>(data.queue);
            trainer.trainingStarted = data.started;
            trainer.trainingTimeForCurrent = 0;
            trainer.trainingTimeForEntireQueue = 0;
            // Example: queue [A 30 s, B 20 s] started 10 s ago gives 30 for the head and 50 - 10 =
            // 40 for the whole queue. An empty queue or a stopped clock leaves both at 0, which
            // CollectEconomyData reads back as stopped.
            if (data.queue.Count > 0 && !double.IsInfinity(data.started)) {
                // The head unit keeps the time it has already trained.
                trainer.trainingTimeForCurrent = GetTrainingTime(data.queue[0]);
                foreach (AerialLauncher.AmmoType type in data.queue) {
                    trainer.trainingTimeForEntireQueue += GetTrainingTime(type);
                }
                trainer.trainingTimeForEntireQueue -= (float)(Helper.GetDebuggedTimestamp() - data.started);
            }
        }
        foreach (GeneratorData data in economy.generators) {
            BuildingPiece room = GetRoom(data.room);
            ResourceGenerator generator = room != null ? room.GetComponentInChildren<ResourceGenerator>() : null;
            if (generator != null) {
                generator.SetLoadedState(data.stock, data.time);
            }
        }
    }

    static float GetTrainingTime(AerialLauncher.AmmoType type) {
        // Troop level 1 is used when there is no UpgradeManager.
        int level = UpgradeManager.GetSingleton() != null ? UpgradeManager.GetSingleton().GetTroopLevel(type) : 1;
        return Configurations.GetSingleton().GetBaseTrainedConfigurations(type, level).buildingTime.ToInt();
    }

    #endregion

    #region collect

    /// <summary>
    /// The castle standing in the scene.
    /// </summary>
    public ConstructionData CollectConstructionData() {
        ConstructionData data = new ConstructionData();
        foreach (BuildingPiece building in BuildingPiece.GetAllBuildings()) {
            if (building == null) {
                continue;
            }
            RoomData room = new RoomData();
            room.id = GetRoomId(building);
            room.type = building.type;
            room.level = building.buildingLevel;
            room.x = building.transform.position.x;
            room.y = building.transform.position.y;
            // A built room stores 0 and a room not upgrading stores 0, matching the DefaultValue
            // of both attributes.
            room.buildingStarted = building.isBuilt ? 0d : building.buildingStartedTimestamp;
            room.upgradeStarted = building.isUpgrading ? building.upgradeStartedTimestamp : 0d;
            data.rooms.Add(room);
        }
        foreach (ConstructionPiece piece in ConstructionPiece.GetAllPieces()) {
            // A piece missing either end point has no position to save and is left out.
            if (piece == null || piece.startPoint == null || piece.endPoint == null) {
                continue;
            }
            PieceData p = new PieceData();
            p.type = piece.type;
            p.level = piece.pieceLevel;
            p.startX = piece.startPoint.transform.position.x;
            p.startY = piece.startPoint.transform.position.y;
            p.endX = piece.endPoint.transform.position.x;
            p.endY = piece.endPoint.transform.position.y;
            data.pieces.Add(p);
        }
        return data;
    }

    /// <summary>
    /// The economy of the own castle in the scene, with the resources of StaticGameUtility.
    /// </summary>
    public EconomyData CollectEconomyData() {
        // Housings, trainers and generators are found by component and linked to their room
        // through the nearest BuildingPiece above them; ones without a room are skipped.
        EconomyData data = new EconomyData();
        foreach (TroopHousing housing in FindObjectsOfType<TroopHousing>()) {
            BuildingPiece room = housing.GetComponentInParent<BuildingPiece>();
            if (room == null) {
                continue;
            }
            TroopHousingData h = new TroopHousingData();
            h.room = GetRoomId(room);
            h.housedTroops = new List<AerialLauncher.AmmoType>(housing.housedTroops);
            data.troopHousings.Add(h);
        }
        foreach (TroopTrainer trainer in FindObjectsOfType<TroopTrainer>()) {
            BuildingPiece room = trainer.GetComponentInParent<BuildingPiece>();
            if (room == null) {
                continue;
            }
            TrainerData t = new TrainerData();
            t.room = GetRoomId(room);
            t.queue = new List<AerialLauncher.AmmoType>(trainer.trainingQueue);
            // A head time of 0 means the clock is not running, so the stopped value is stored
            // instead of trainingStarted.
            t.started = trainer.trainingTimeForCurrent > 0 ? trainer.trainingStarted : double.PositiveInfinity;
            data.trainers.Add(t);
        }
        foreach (ResourceGenerator generator in FindObjectsOfType<ResourceGenerator>()) {
            BuildingPiece room = generator.GetComponentInParent<BuildingPiece>();
            if (room == null) {
                continue;
            }
            GeneratorData g = new GeneratorData();
            g.room = GetRoomId(room);
            g.stock = generator.GetStock();
            g.time = Helper.GetDebuggedTimestamp();
            data.generators.Add(g);
        }
        return data;
    }

    #endregion

    #region save

    /// <summary>
    /// Keeps the own castle standing in the scene as the player's castle, locally and, when asked,
    /// on the server.
    /// </summary>
    public void SaveConstructionData(bool toServer) {
        // Away from the own castle, the last collected castleData is written as it is.
        if (shown == ShownCastle.Own) {
            StaticGameUtility.castleData = CollectConstructionData();
            StaticGameUtility.castleLevel = BuildingPiece.GetThroneRoomLevel();
            buildUnsaved = false;
        }
        if (StaticGameUtility.castleData == null) {
            return;
        }
        string xml = ToXml(StaticGameUtility.castleData);
        WriteLocal(castleFile, xml);
        if (toServer && NetworkManager.GetSingleton() != null) {
            NetworkManager.GetSingleton().DoSaveCastle(xml);
        }
    }

    public void SaveEconomyData(bool toServer) {
        if (shown == ShownCastle.Own) {
            StaticGameUtility.economyData = CollectEconomyData();
        }
        if (StaticGameUtility.economyData == null) {
            StaticGameUtility.economyData = new EconomyData();
        }
        EconomyData economy = StaticGameUtility.economyData;
        economy.gold = StaticGameUtility.GetResource(ResourceManager.ResourceType.GOLD);
        economy.mana = StaticGameUtility.GetResource(ResourceManager.ResourceType.MANA);
        economy.crystal = StaticGameUtility.GetResource(ResourceManager.ResourceType.CRYSTAL);
        // The dirty flag is cleared before writing, so a failed local write is only logged and is
        // not retried by Update.
        economyDirty = false;
        lastEconomySave = Time.realtimeSinceStartup;
        string xml = ToXml(economy);
        WriteLocal(economyFile, xml);
        // The local file is always written; the server only gets it when asked and a
        // NetworkManager exists.
        if (toServer && NetworkManager.GetSingleton() != null) {
            NetworkManager.GetSingleton().DoSaveEconomy(xml);
        }
    }

    public void OnEconomyChanged() {
        economyDirty = true;
    }

    /// <summary>
    /// Saves the economy if it changed since its last save (the castle is saved when it changes:
    /// validation, upgrades).
    /// </summary>
    public void FlushChanges() {
        if (economyDirty) {
            SaveEconomyData(true);
        }
    }

    /// <summary>
    /// The attack took its troops out of StaticGameUtility.economyData's housings (AttackInventory
    /// spends from them); that is saved, and the own castle is rebuilt with it when it shows again.
    /// </summary>
    public void SaveTroopHousingDataAfterAttack() {
        // The attack changed StaticGameUtility.economyData itself, so while the target is shown
        // that data is saved without collecting from the scene.
        if (shown != ShownCastle.Own) {
            ownCastleStale = true;
        }
        SaveEconomyData(true);
    }

    #endregion

    #region local save

    static string LocalPath(string file) {
        return Path.Combine(Application.persistentDataPath, file);
    }

    /// <summary>
    /// Errors are logged and swallowed, so callers go on as if the write had worked.
    /// </summary>
    static void WriteLocal(string file, string xml) {
        try {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(LocalPath(file), xml);
        } catch (Exception e) {
            Debug.LogWarning("Local save of " + file + " failed: " + e.Message);
        }
    }

    static string ReadLocal(string file) {
        string path = LocalPath(file);
        // A missing file gives null; read errors are thrown to the caller, which LoadLocal
        // catches.
        return File.Exists(path) ? File.ReadAllText(path) : null;
    }

    /// <summary>
    /// The name is a path inside a Resources folder given without its file extension.
    /// </summary>
    static string ReadResource(string name) {
        UnityEngine.Object asset = Resources.Load(name);
        return asset != null ? asset.ToString() : null;
    }

    /// <summary>
    /// Offline, the castle and economy (with the resources) come back from the local save; a
    /// player with none gets the starter castle.
    /// </summary>
    public static void LoadLocal() {
        string castle = null;
        string economy = null;
        try {
            castle = ReadLocal(castleFile);
            economy = ReadLocal(economyFile);
        } catch (Exception e) {
            Debug.LogWarning("Local save unreadable: " + e.Message);
        }
        // Without a local castle both starter files are used, even if a local economy file was
        // read.
        if (castle == null) {
            castle = ReadResource(starterCastle);
            economy = ReadResource(starterEconomy);
        }
        // Anything that parses to null, including a missing starter asset, becomes an empty castle
        // or an empty economy with 0 of each resource.
        StaticGameUtility.castleData = ParseXMLData<ConstructionData>(castle) ?? new ConstructionData();
        EconomyData economyData = ParseXMLData<EconomyData>(economy) ?? new EconomyData();
        StaticGameUtility.economyData = economyData;
        // Set straight into StaticGameUtility, so no economy change is marked;
        // ResourceManager.Update shows the values once castleData is set.
        StaticGameUtility.SetResource(ResourceManager.ResourceType.GOLD, economyData.gold);
        StaticGameUtility.SetResource(ResourceManager.ResourceType.MANA, economyData.mana);
        StaticGameUtility.SetResource(ResourceManager.ResourceType.CRYSTAL, economyData.crystal);
    }

    #endregion
}
