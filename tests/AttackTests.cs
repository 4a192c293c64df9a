/*
 * Drives whole attacks through the UI. Start seeds a returning player whose sleeping quarters hold
 * the given troops, and Attack opens a PvE level or a random opponent and waits for the battle to
 * begin. Select, Drop and the fixture's Throw then use those troops, while Hit damages rooms
 * directly so that no fight is needed. The tests check loot, stars, what the fixture's server
 * recorded, battles ended by jumped time, and troop and harpoon behaviour. LogsNothing wraps the
 * tests that must write nothing to the error stream.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static GameFixture;
using AT = AerialLauncher.AmmoType;
using BT = BuildingPiece.BuildingType;
using GV = GameViewController.GameView;

// Attacking PvE level 1 (throne, gold, mana, harpoon) or a player from Main, and the fight.
public class AttackTests {
    /// <summary>
    /// Adds a SLEEPING_QUARTERS room with id 4 at (-4, 2) to the castle XML and a housing for room
    /// 4 to the economy XML, with one troop element per argument in order: (AMMO_STONE, WARRIOR)
    /// gives &lt;troop&gt;AMMO_STONE&lt;/troop&gt;&lt;troop&gt;WARRIOR&lt;/troop&gt;. Replace
    /// changes every match, so this relies on "&lt;/C" and "&lt;/E" starting only the roots'
    /// closing tags.
    /// </summary>
    static GameFixture Start(params AT[] troops) {
        return ReturningPlayer(p => {
            p.castleXml = p.castleXml.Replace("</C", "<room id=\"4\" type=\"SLEEPING_QUARTERS\" x=\"-4\" y=\"2\" /></C");
            p.economyXml = p.economyXml.Replace("</E", "<housing room=\"4\">" + string.Concat(troops.Select(t => "<troop>" + t + "</troop>")) + "</housing></E");
        });
    }

    static Button Btn(string name) => GameObject.Find(name).GetComponent<Button>();
    /// <summary>
    /// onClick.Invoke runs the listeners directly, with no pointer event or raycast, so what covers
    /// the button and whether it is interactable make no difference.
    /// </summary>
    static void Click(string name) => Btn(name).onClick.Invoke();
    static System.Collections.Generic.List<BuildingPiece> Rooms => BuildingPiece.GetAllBuildings();
    static BuildingPiece Room(BT type) => Rooms.First(r => r.type == type);
    static void Hit(BT type, float damage) => Room(type).HitDamage(damage, true);
    static int Gold => StaticGameUtility.GetResource(ResourceManager.ResourceType.GOLD);
    static UIAttackResults Results => Find<UIAttackResults>();
    static GameObject Area => GameObject.Find("launcher drop area");
    // A tap on the drop area at a point of the world, where the selected troop is dropped.
    static void Drop(Vector3 world) => ExecuteEvents.Execute(Area, new PointerEventData(null) { position = Camera.main.WorldToScreenPoint(world) }, ExecuteEvents.pointerClickHandler);

    /// <summary>
    /// When the wanted button is not on screen, the attack button is tapped first to show it. The
    /// wait for startTime is capped at 5 seconds and its result is dropped, so a battle that never
    /// starts fails only at a later assertion. The "?." avoids a throw while no AttackManager
    /// exists, because a null startTime compares as false.
    /// </summary>
    static AttackManager Attack(string button) {
        if (GameObject.Find(button) == null) Tap(Btn("attack button"));
        Click(button);
        WaitForView(GV.Attack);
        RunUntil(() => Object.FindObjectOfType<AttackManager>()?.startTime > 0, 5);
        return Find<AttackManager>();
    }

    // A tap where the ammo's button shows selects that ammo.
    static void Select(AT type) {
        UIAmmoButton button = Find<UIAttack>().GetAmmoButtons().First(b => b.ammoType == type);
        Tap(button);
        // The animator's "selected" bool shows that the tap reached the button.
        Assert.True(button.animator.GetBool("selected"), type + " not selected");
    }

    static float ResultsAlpha => Results.GetComponent<CanvasGroup>().alpha;
    /// <summary>
    /// Name of the clip the world sound player played last, or null when none has played.
    /// </summary>
    static string Sound => Find<WorldSoundPlayer>().audioSource.lastPlayedClip?.name;

    // Plays a part of the game and checks that nothing was logged as an error meanwhile.
    static void LogsNothing(System.Action play) {
        var errors = new System.IO.StringWriter();
        var stderr = System.Console.Error;
        System.Console.SetError(errors);
        // The finally block puts Console.Error back even when play throws, and that failure then
        // propagates before the empty check runs.
        try {
            play();
        } finally {
            System.Console.SetError(stderr);
        }
        Assert.Equal("", errors.ToString());
    }

    [Fact]
    public void PveLevelWonWithStonesPaysLootAndRecordsStars() {
        using (var game = Start(Enumerable.Repeat(AT.AMMO_STONE, 30).ToArray())) {
            Attack("level button 0");
            Assert.Equal(0, ResultsAlpha);
            Assert.False(Btn("level button 1").interactable);
            Select(AT.AMMO_STONE);
            // Rooms is read afresh on each pass, so each stone goes at the first room still
            // standing, 1.5 seconds apart. The loop stops once no room is left or after 30 stones.
            for (int i = 0; i < 30 && Rooms.Count > 0; i++) {
                Throw(Rooms[0].transform.position);
                // A condition that never holds makes RunUntil simply run the game for that long.
                RunUntil(() => false, 1.5f);
            }
            Assert.True(RunUntil(() => Results.victoryLootDialog.activeSelf, 5));
            // The results show 400 coins and 200 mana, and the player's gold goes from 1000 to
            // 1400.
            Assert.Equal("400/200/1400", Results.coinCount.text + "/" + Results.manaCount.text + "/" + Gold);
            // The results window shows over the launchers' area and takes its taps.
            Engine.Step();
            var hits = new System.Collections.Generic.List<RaycastResult>();
            EventSystem.current.RaycastAll(new PointerEventData(null) { position = new Vector2(640, 360) }, hits);
            // The first, topmost raycast hit must belong to the results window.
            Assert.True(ResultsAlpha == 1 && hits[0].gameObject.transform.IsChildOf(Results.transform));
            Assert.True(RunUntil(() => game.server.GetPlayer(ClientConfig.uid).pveLevels.Any(l => l.levelId == "pve_1" && l.stars == 3 && l.lootedGold == 400)));
            Tap(Btn("return button"));
            WaitForView(GV.Main);
            Assert.True(Btn("level button 0").GetComponent<UILevelButton>().stars[2].activeSelf);
            Assert.True(Btn("level button 1").interactable);
            var m = Attack("level button 0");
            // On a replay the level's gold has already been looted, so the castle holds none.
            Assert.Equal(0, StaticGameUtility.targetCastle.gold);
            Assert.Equal(0, ResultsAlpha);
            // A replay won with one star keeps the three earned before.
            Hit(BT.THRONE_ROOM, 10000);
            Assert.True(RunUntil(() => Find<UIAttack>().stars[0].activeSelf, 2));
            // Jumping time by the whole battle length ends the battle, and the target castle is
            // cleared after that.
            Helper.debugJumpedTime = m.battleLastsSeconds;
            Assert.True(RunUntil(() => StaticGameUtility.targetCastle == null, 2));
            Assert.Equal(3, PVEProgressionHelper.GetStarsForLevel(0));
        }
    }

    [Fact]
    public void OutOfTimePaysNothingStarsAndLootShare() {
        using (Start(AT.AMMO_STONE)) {
            var m = Attack("level button 0");
            Hit(BT.GOLD_GENERATOR, 100);
            Helper.debugJumpedTime = m.battleLastsSeconds;
            bool ended = RunUntil(() => Results.lostLootDialog.activeSelf, 2);
            // Reset so that the next battle is not cut short at once.
            Helper.debugJumpedTime = 0;
            Assert.True(ended && Gold == 1000 && PVEProgressionHelper.GetLevelProgressionInfo("pve_1") == null);
            Tap(Btn("return button"));
            m = Attack("level button 0");
            var stars = Find<UIAttack>().stars;
            Hit(BT.GOLD_GENERATOR, Room(BT.GOLD_GENERATOR).forceToEndure / 4);
            Assert.Equal(50, m.raidedGold, 2); // 400 gold over two gold rooms, a quarter of one
            Assert.Equal("room_hit", Sound);
            Hit(BT.THRONE_ROOM, 10000);
            // The throne alone gives only the first star; destroying the gold room adds the
            // second, and the harpoon and mana rooms together give the third and the victory.
            Assert.True(RunUntil(() => stars[0].activeSelf, 2) && !stars[1].activeSelf);
            Hit(BT.GOLD_GENERATOR, 10000);
            Assert.Equal(400, m.raidedGold, 2);
            Assert.True(RunUntil(() => stars[1].activeSelf, 2) && !stars[2].activeSelf);
            Hit(BT.HARPOON_DEF, 10000);
            Hit(BT.MANA_GENERATOR, 10000);
            Assert.True(RunUntil(() => stars[2].activeSelf && Results.victoryLootDialog.activeSelf, 2));
            Assert.Equal(3, PVEProgressionHelper.GetStarsForLevel(0));
        }
    }

    [Fact]
    public void NoOpponentDialogThenRetreatOnceNoLootThenVictoryLoot() {
        using (var game = Start(AT.AMMO_STONE)) {
            Click("attack button");
            Click("random opponent button");
            Assert.True(RunUntil(() => Find<UIDialogWindow>().label.text == LanguageController.GetText("find_opponent.opponent_not_found"), 5));
            Click("dialog button 0");
            WaitForView(GV.Main);
            var rival = game.server.AddPlayer("Rival");
            var m = Attack("random opponent button");
            Hit(BT.GOLD_GENERATOR, 100);
            Click("retreat button");
            m.Retreat();
            Engine.RunFor(1);
            // Although the button and Retreat both ran, the server holds a single attack for the
            // rival, with outcome RETREAT, and no gold is paid.
            Assert.True(Assert.Single(rival.attacks).outcome == gameConfig.GameConfigs.Outcome.RETREAT && Gold == 1000);
            Tap(Btn("return button"));
            Attack("random opponent button");
            foreach (var r in Rooms) Hit(r.type, 10000);
            Assert.True(RunUntil(() => rival.attacks.Count == 2, 5));
            // Destroying every room of the rival gives 150 stolen gold, shown on the results and
            // added to the player's: 1000 + 150 = 1150.
            Assert.True(rival.attacks[1].stolenGold == 150 && Results.coinCount.text == "150" && Gold == 1150);
        }
    }

    [Fact]
    public void StoneHitsRoomDefenceShootsDroppedWarriorWhoHitsRoom() {
        using (Start(AT.AMMO_STONE, AT.WARRIOR, AT.WHELP)) {
            Attack("level button 0");
            BuildingPiece throne = Room(BT.THRONE_ROOM), harpoon = Room(BT.HARPOON_DEF);
            Select(AT.AMMO_STONE);
            Throw(throne.transform.position);
            // The stone damages the throne it was thrown at and not the harpoon.
            Assert.True(RunUntil(() => throne.forceTaken > 0, 5) && harpoon.forceTaken == 0);
            Select(AT.WARRIOR);
            // Six units left of the harpoon: close enough that the harpoon hits the warrior and
            // the warrior hits the room.
            Vector3 spot = harpoon.transform.position - new Vector3(6, 0);
            Drop(spot);
            Assert.True(RunUntil(() => Object.FindObjectOfType<SoldierBaseController>()?.forceTaken > 0 && harpoon.forceTaken > 0, 10));
            Select(AT.WHELP);
            Drop(spot);
            // The whelp dropped at the same spot is seen to act when its breath sound plays.
            Assert.True(RunUntil(() => Sound == "dragon_breath", 10));
        }
    }

    // A frozen harpoon holds its fire for the time given; its turret aims with no yaw pivot; its blast skips a collider
    // with no body.
    [Fact]
    public void FrozenHarpoonWaitsItsTimeTurretAimsWithoutYawPivotAndBlastSkipsBodilessCollider() {
        LogsNothing(() => {
            using (Start(AT.WARRIOR)) {
                Attack("level button 0");
                HarpoonDef harpoon = Room(BT.HARPOON_DEF).GetComponent<HarpoonDef>();
                TurretAnimator turret = harpoon.GetComponentInChildren<TurretAnimator>();
                // The turret has no yaw pivot, which is the case under test.
                turret.zPivot = null;
                harpoon.Freeze(4);
                Select(AT.WARRIOR);
                Drop(harpoon.transform.position - new Vector3(6, 0));
                // With a 4 second freeze there is no aim within 3.5 seconds, but one appears
                // within 2 more, so by 5.5 seconds.
                Assert.False(RunUntil(() => harpoon.worldAimTarget.HasValue, 3.5f));
                Assert.True(RunUntil(() => harpoon.worldAimTarget.HasValue, 2));
                Engine.Step();
                Vector3 aim = (harpoon.worldAimTarget.Value - turret.firingTransform.position).normalized;
                // A dot product above 0.99 means the firing transform points within about 8
                // degrees of the aim.
                Assert.True(Vector3.Dot(turret.firingTransform.forward, aim) > 0.99f);

                // A BoxCollider2D with no Rigidbody2D, on the Pieces layer 3 units from the
                // harpoon; destroying the harpoon then sets off its blast near it, and LogsNothing
                // requires that nothing is logged.
                var block = new GameObject("block");
                block.layer = LayerMask.NameToLayer("Pieces");
                block.AddComponent<BoxCollider2D>();
                block.transform.position = harpoon.transform.position + new Vector3(3, 0);
                Hit(BT.HARPOON_DEF, 10000);
                Engine.Step();
            }
        });
    }

    // A harpoon whose troop is destroyed while the shot waits fires nothing; a flier whose room falls goes on to the one beside it.
    [Fact]
    public void HarpoonSkipsDestroyedTroopAndFlierGoesOnToNextRoom() {
        LogsNothing(() => {
            using (Start(AT.WARRIOR, AT.WHELP)) {
                Attack("level button 0");
                BuildingPiece gold = Room(BT.GOLD_GENERATOR), throne = Room(BT.THRONE_ROOM);
                HarpoonDef harpoon = Room(BT.HARPOON_DEF).GetComponent<HarpoonDef>();
                Select(AT.WARRIOR);
                Drop(harpoon.transform.position - new Vector3(6, 0));
                Assert.True(RunUntil(() => harpoon.modelAnimator.GetBool("fire"), 10));
                // The troop is removed at once after the firing animation starts, and one step
                // later no FireBall may exist.
                Object.DestroyImmediate(Object.FindObjectOfType<SoldierBaseController>().gameObject);
                Engine.Step();
                Assert.Null(Object.FindObjectOfType<FireBall>());
                Hit(BT.HARPOON_DEF, 10000);
                // With the harpoon down, the gold room is left one point short of falling.
                gold.HitDamage(gold.forceToEndure - 1, true);
                Select(AT.WHELP);
                // The whelp is dropped 1.5 units right of the gold room and 8 above it.
                Drop(gold.transform.position + new Vector3(1.5f, 8));
                // A destroyed Unity object compares equal to null, so this waits for the gold room
                // to fall and then for the whelp to hit the throne.
                Assert.True(RunUntil(() => gold == null, 20));
                Assert.True(RunUntil(() => throne.forceTaken > 0, 20));
            }
        });
    }
}
