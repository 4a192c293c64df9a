/*
 * Drives the Build view of a returning player's game to check room placement, costs and limits,
 * wall drawing and deletion, validation, upgrades and the stretching of wall meshes. Start loads
 * the player, opens Build from Main, shows the rooms list and keeps the server's player in the
 * static field so later asserts can read the saved state. Step, Tap and DrawFloor advance frames
 * and send input. The tests then assert gold, timers and views after each action. Time is skipped
 * by adding seconds to Helper.debugJumpedTime instead of waiting.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static GameFixture;
using BT = BuildingPiece.BuildingType;
using EC = ConstructionManager.BuildingErrorCodes;
using GV = GameViewController.GameView;

// Rooms, walls, validation and upgrades, from Main's build button through the Build view's UI.
public class BuildingTests {
    /// <summary>
    /// Filled by Start with the server's record of the player, which the first test polls to see
    /// what validation saved.
    /// </summary>
    static GameServer.Server.Player player;

    /// <summary>
    /// GameObject.Find only finds active objects, so the wait for the Build view must come before
    /// the rooms toggle is looked up by name.
    /// </summary>
    static GameFixture Start() {
        var game = GameFixture.ReturningPlayer();
        player = game.player;
        GameFixture.Tap(GameObject.Find(InitScene.BuildButtonName).transform);
        GameFixture.WaitForView(GV.Build);
        GameFixture.Tap(GameObject.Find("rooms toggle").transform);
        return game;
    }

    /// <summary>
    /// Invokes the button's onClick directly, so the handler runs without any pointer events.
    /// </summary>
    static void Click(string name) { GameObject.Find(name).GetComponent<Button>().onClick.Invoke(); }
    static int Gold { get { return StaticGameUtility.GetResource(ResourceManager.ResourceType.GOLD); } }
    /// <summary>
    /// The condition is never true, so RunUntil runs the game for the whole s seconds, 0.05 s by
    /// default.
    /// </summary>
    static void Step(float s = 0.05f) { GameFixture.RunUntil(() => false, s); }

    /// <summary>
    /// Drags across the wall draw area from (-16, 4) to (-8, 4), a horizontal span of 8, and
    /// returns the last piece listed, or null if there are none.
    /// </summary>
    static ConstructionPiece DrawFloor() {
        Drag(GameObject.Find("wall draw area"), At(-16, 4), At(-8, 4));
        return ConstructionPiece.GetAllPieces().LastOrDefault();
    }

    /// <summary>
    /// Sends a pointer down and then a pointer up to the component's object, as a tap on a scene
    /// object does, and lets 0.05 s pass so the reaction shows before the asserts.
    /// </summary>
    static void Tap(Component c) {
        var e = new PointerEventData(EventSystem.current);
        ExecuteEvents.Execute(c.gameObject, e, ExecuteEvents.pointerDownHandler);
        ExecuteEvents.Execute(c.gameObject, e, ExecuteEvents.pointerUpHandler);
        Step();
    }

    [Fact]
    public void RoomDraggedFromItsButtonLandsIsSavedByValidateAndBuildsAndUpgradesInMain() {
        using (Start()) {
            // Dropped at (-12, 8), the room settles on a floor at y 2. Gold goes from 1000 to 750,
            // a room cost of 250, and the build timer starts at about 20 s.
            var room = DragRoom(BT.HARPOON_DEF, -12, 8);
            Assert.Equal(new Vector3(-12, 2, 0), room.transform.position);
            Assert.True(room.placedToAFloor);
            Assert.Equal(750, Gold);
            Assert.InRange(room.GetTimeLeft(), 19, 20);
            // The list hid when the room was placed: one tap on the toggle shows it again.
            UIBuild build = GameFixture.Find<UIBuild>();
            Assert.Equal(0, build.roomsRoot.GetComponent<CanvasGroup>().alpha);
            GameFixture.Tap(GameObject.Find("rooms toggle").transform);
            Assert.True(build.animator.GetBool("show_rooms") && build.roomsRoot.GetComponent<CanvasGroup>().alpha == 1);

            // Validating returns to Main and the save reaches the server, so the wait polls the
            // server's player for up to 30 s for the room and the unchanged 750 gold. The local
            // castle.xml must hold the room as well.
            GameFixture.Tap(GameObject.Find("validate button").transform);
            GameFixture.WaitForView(GV.Main);
            Assert.True(GameFixture.RunUntil(() => player.castleXml.Contains("HARPOON_DEF") && player.gold == 750, 30));
            Assert.Contains("HARPOON_DEF", File.ReadAllText(Path.Combine(Application.persistentDataPath, "castle.xml")));

            // Adding 21 s carries the clock past the roughly 20 s left, so the room counts as
            // built within the next second.
            Helper.debugJumpedTime += 21;
            Assert.True(GameFixture.RunUntil(() => room.isBuilt, 1));
            // A tap on the built room opens its inspect window, and its upgrade button starts the
            // upgrade: 750 - 600 leaves 150.
            Tap(room);
            var inspect = GameFixture.Find<UIRoomInspectWindow>();
            Assert.True(inspect.GetComponent<Animator>().GetBool("showing"));
            inspect.upgradeButton.onClick.Invoke();
            Assert.True(room.isUpgrading);
            Assert.Equal(150, Gold);
            // Adding 600 s brings the upgrade to level 2.
            Helper.debugJumpedTime += 600;
            Assert.True(GameFixture.RunUntil(() => room.buildingLevel == 2, 1));
            // A second upgrade press at level 2 starts nothing and charges nothing, so gold stays
            // at 150.
            Tap(room);
            inspect.upgradeButton.onClick.Invoke();
            Assert.False(room.isUpgrading);
            Assert.Equal(150, Gold);
        }
    }

    [Fact]
    public void InspectWindowsBarShowsForABuildingRoomThenHidesForABuiltOne() {
        // The room element is inserted before the closing tag that starts with "</C". Its
        // buildingStarted is the current timestamp, so the game loads it still building next to
        // the rooms that are already built.
        using (GameFixture.ReturningPlayer(p => p.castleXml = p.castleXml.Replace("</C", "<room id=\"4\" type=\"HARPOON_DEF\" x=\"-4\" y=\"2\" buildingStarted=\"" + (long)Helper.GetTimestamp() + "\" /></C"))) {
            var bar = GameFixture.Find<UIRoomInspectWindow>().buildingBar.GetComponent<CanvasGroup>();
            // Single fails unless the added room is the only unbuilt one. Tapping it shows the
            // building bar, and tapping a built room then hides the bar.
            Tap(BuildingPiece.GetAllBuildings().Single(b => !b.isBuilt));
            Assert.Equal(1, bar.alpha);
            Tap(BuildingPiece.GetAllBuildings().First(b => b.isBuilt));
            Assert.Equal(0, bar.alpha);
        }
    }

    [Fact]
    public void CountLevelAndBuilderLimitsRefuseARoom() {
        using (Start()) {
            // Three refusals in turn. The throne room is at its count, and its button reads 1/1.
            // FIRE_DEF gets NotAllowed. Once the gold storage starts building, the nest finds no
            // free builder.
            Assert.Equal(EC.LimitReached, InitScene.construction.CanIBuild(BT.THRONE_ROOM));
            Assert.Equal("1/1", GameObject.Find("throne_room room button").GetComponent<UIRoomButton>().available.text);
            // DragRoom gives null when the refused room is not placed.
            Assert.Null(DragRoom(BT.THRONE_ROOM, -12, 8));
            Assert.Equal(EC.NotAllowed, InitScene.construction.CanIBuild(BT.FIRE_DEF));
            Assert.NotNull(DragRoom(BT.GOLD_STORAGE, -12, 8));
            Assert.Equal(EC.NoFreeBuilder, InitScene.construction.CanIBuild(BT.NEST));
            // Only the gold storage was paid for: 1000 less its 200.
            Assert.Equal(1000 - 200, Gold);
        }
    }

    [Fact]
    public void WallDrawnThenDeletedByDoubleTapRefundsAndLeavesTheRoomOnItWithNoFloorForValidate() {
        using (Start()) {
            // Selects wood as the piece type the draw area places.
            Click("wood button");
            var floor = DrawFloor();
            // The drag to the right gives a floor turned 270 degrees about z. The inventory counts
            // 4 wood, and 40 gold was spent, leaving 960.
            Assert.Equal(270f, floor.transform.eulerAngles.z);
            Assert.Equal(4, ConstructionInventory.GetSingleton().GetCount(ConstructionPiece.PieceType.WOOD));
            Assert.Equal(960, Gold);
            // Dropped at y 10, the room lands on a floor above y 4, unlike the y 2 it lands at in
            // the first test.
            var room = DragRoom(BT.HARPOON_DEF, -12, 10);
            Assert.True(room.placedToAFloor && room.transform.position.y > 4);

            // The first tap leaves the piece and the second deletes it. Unity's == treats a
            // destroyed object as null, which is why these checks compare with null instead of
            // using Assert.Null.
            Tap(floor);
            Assert.True(floor != null);
            Tap(floor);
            Assert.True(floor == null);
            // Deleting the floor refunds its wood: 960 - 250 for the room + 40 gives 750.
            Assert.Equal(0, ConstructionInventory.GetSingleton().GetCount(ConstructionPiece.PieceType.WOOD));
            Assert.Equal(750, Gold);
            // With its floor gone, the room fails pre-validation. The view stays on Build and a
            // dialog shows the failure text.
            Click("validate button");
            Step(1);
            Assert.Equal(GV.Build, GameViewBehaviour.currentGameView);
            Assert.Equal(LanguageController.GetText("build.prevalidate.fails"), GameFixture.Find<UIDialogWindow>().label.text);

            // Drawing the floor again under the room lets validation reach the Validate view.
            DrawFloor();
            Click("validate button");
            GameFixture.WaitForView(GV.Validate, 1);
        }
    }

    // A stretched piece draws each child mesh of its model from that child's own mesh, however often it is set up.
    [Fact]
    public void StretchedPieceStretchesEachChildMeshOnce() {
        using (GameFixture.ReturningPlayer()) {
            // The mint-condition model of the wood prefab's first level config gets two child
            // parts at heights 1 and 2. Each has a one-vertex mesh at z 1 and z 2.
            GameObject mint = ConstructionSingleton.GetSingleton().GetPiecePrefab(ConstructionPiece.PieceType.WOOD).GetComponent<ConstructionPiece>().placer.levelConfigs[0].piece1.mintCondition;
            for (int i = 1; i <= 2; i++) {
                var part = new GameObject("part " + i);
                part.transform.SetParent(mint.transform, false);
                part.transform.localPosition = new Vector3(0, i, 0);
                part.AddComponent<MeshFilter>().sharedMesh = new Mesh { vertices = new[] { new Vector3(0, 0, i) } };
            }
            // As a castle being loaded places it, with the 2 model; then set up again, at its length and another.
            ConstructionPiece piece = ConstructionSingleton.GetSingleton().PlacePiece(ConstructionPiece.PieceType.WOOD, 1, new Vector3(-16, 0), new Vector3(-16, 2.5f));
            // The repeated 2.5 and the later 2.75 check that the values after each Init do not
            // build on the previous stretch.
            foreach (float length in new[] { 2.5f, 2.5f, 2.75f }) {
                piece.pieceLength = length;
                piece.Init();
                // For 2.75 the factor is 1.375, so both the parts' y and the vertices' z must be
                // 1.375 and 2.75. For 2.5 they must be 1.25 and 2.5.
                float stretch = length / 2;
                MeshFilter[] parts = piece.placer.GetActivePiece().GetComponentsInChildren<MeshFilter>();
                Assert.Equal(new[] { stretch, 2 * stretch }, parts.Select(f => f.sharedMesh.vertices[0].z));
                Assert.Equal(new[] { stretch, 2 * stretch }, parts.Select(f => f.transform.localPosition.y));
            }
        }
    }
}
