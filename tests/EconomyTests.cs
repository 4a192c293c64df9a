/*
 * Loads a returning player whose server record carries set resources, an added SLEEPING_QUARTERS
 * room housing two troops, and a wood piece. It then checks the castle and HUD, the saved files, a
 * gold generator's filling and collection, and the crystal prompt for a gold shortfall. Start
 * edits the server's player before the game loads it, keeps that player in a field and runs the
 * game for a second. Time is skipped through Helper.debugJumpedTime and single frames through
 * Engine.Step.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using RT = ResourceManager.ResourceType;
using SGSM = SaveGameStateManager;

// A returning player's castle and economy, generators, storage and crystals.
public class EconomyTests {
    /// <summary>
    /// The server's player record, set by Start and compared with what the game saves.
    /// </summary>
    GameServer.Server.Player p;

    GameFixture Start() {
        var game = GameFixture.ReturningPlayer(p => {
            p.gold = 1234; p.mana = 876; p.crystal = 42;
            // Room 4 and the WOOD piece from (-2, 4) to (2, 4) go before the closing tag. The
            // housing names its room by the same id 4.
            p.castleXml = p.castleXml.Replace("</ConstructionData>", "<room id=\"4\" type=\"SLEEPING_QUARTERS\" x=\"-4\" y=\"2\" /><piece type=\"WOOD\" startX=\"-2\" startY=\"4\" endX=\"2\" endY=\"4\" /></ConstructionData>");
            p.economyXml = p.economyXml.Replace("</EconomyData>", "<housing room=\"4\"><troop>WHELP</troop><troop>WARRIOR</troop></housing></EconomyData>");
        });
        p = game.player;
        GameFixture.RunUntil(() => false, 1);
        return game;
    }

    /// <summary>
    /// Reads the first Text under the named object, where the HUD bars show their amounts.
    /// </summary>
    static string Label(string name) { return GameObject.Find(name).GetComponentInChildren<Text>().text; }

    [Fact]
    public void ServerCastleStandsInMainWithItsResourcesAndSavesBackTheSame() {
        using (var game = Start()) {
            // There are 4 buildings, including the added room 4, and the added wood piece is the
            // only construction piece.
            Assert.Equal(4, BuildingPiece.GetAllBuildings().Count);
            Assert.Single(ConstructionPiece.GetAllPieces());
            Assert.Equal(new[] { "1234", "876", "42" }, new[] { Label("gold bar"), Label("mana bar"), Label("crystal label") });

            var saver = SGSM.GetSingleton();
            // Both files are written now. Each is parsed and serialised again next to the server's
            // XML parsed the same way, so content is compared and formatting is not.
            saver.SaveConstructionData(false);
            saver.SaveEconomyData(false);
            var castle = SGSM.ParseStringToConstructionData(File.ReadAllText(Path.Combine(game.dataPath, SGSM.castleFile)));
            Assert.Equal(SGSM.ToXml(SGSM.ParseStringToConstructionData(p.castleXml)), SGSM.ToXml(castle));
            var economy = SGSM.ParseXMLData<SGSM.EconomyData>(File.ReadAllText(Path.Combine(game.dataPath, SGSM.economyFile)));
            // The housed troops come back in the order the server gave them.
            Assert.Equal(new[] { AerialLauncher.AmmoType.WHELP, AerialLauncher.AmmoType.WARRIOR }, economy.troopHousings.Single(h => h.room == 4).housedTroops);
            Assert.Equal(new[] { 1234, 876, 42 }, new[] { economy.gold, economy.mana, economy.crystal });
        }
    }

    [Fact]
    public void GeneratorFillsPerHourUpToCapacityAndTapCollectsUpToStorage() {
        using (Start()) {
            var generator = BuildingPiece.GetAllBuildings().Single(b => b.type == BuildingPiece.BuildingType.GOLD_GENERATOR).GetComponent<ResourceGenerator>();
            // Stock starts near 100 and is near 300 an hour later, a rate of 200 an hour.
            Assert.InRange(generator.GetStock(), 100, 101);
            Helper.debugJumpedTime += 3600;
            Assert.InRange(generator.GetStock(), 300, 301);
            // Ten more hours would reach 2300, but the stock stops at its capacity of 500.
            Helper.debugJumpedTime += 36000;
            Engine.Step();
            Assert.Equal(500, generator.GetStock());
            // A pointer up collects. Gold rises from 1234 only to 1500, so 266 is taken and about
            // 234 stays in the generator.
            ExecuteEvents.Execute(generator.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerUpHandler);
            Assert.Equal(1500, StaticGameUtility.GetResource(RT.GOLD));
            Assert.InRange(generator.GetStock(), 234, 235);
            // The HUD label follows after two seconds of play.
            GameFixture.RunUntil(() => false, 2);
            Assert.Equal("1500", Label("gold bar"));
        }
    }

    [Fact]
    public void ShortfallAsksForCrystalsSpentOnYesNothingOnCancel() {
        using (Start()) {
            var prompt = GameFixture.Find<UIPromptyCrystalUse>();
            bool? answer = null;
            // Asking for 1384 gold while holding 1234 leaves a shortfall of 150, which the prompt
            // prices at 2 crystals. Engine.Step lets the prompt show.
            ResourceManager.GetSingleton().AsyncTryConsumeResource(RT.GOLD, 1384, x => answer = x);
            Engine.Step();
            Assert.True(prompt.GetComponent<Animator>().GetBool("showing"));
            Assert.Equal("150", prompt.coinCount.text);
            Assert.Equal("2", prompt.crystalCountText.text);
            // Cancel answers false and spends neither gold nor crystals.
            GameObject.Find("cancel crystals button").GetComponent<Button>().onClick.Invoke();
            Assert.False(answer);
            Assert.Equal(new[] { 1234, 42 }, new[] { StaticGameUtility.GetResource(RT.GOLD), StaticGameUtility.GetResource(RT.CRYSTAL) });

            // The same request answered with spend takes all 1234 gold and 2 of the 42 crystals.
            ResourceManager.GetSingleton().AsyncTryConsumeResource(RT.GOLD, 1384, x => answer = x);
            Engine.Step();
            GameObject.Find("spend crystals button").GetComponent<Button>().onClick.Invoke();
            Assert.True(answer);
            Assert.Equal(new[] { 0, 40 }, new[] { StaticGameUtility.GetResource(RT.GOLD), StaticGameUtility.GetResource(RT.CRYSTAL) });
            // Crystal cost by time: 0 s costs 0, 60 s costs 1 and 61 s costs 2.
            Assert.Equal(new[] { 0, 1, 2 }, new[] { 0d, 60d, 61d }.Select(ResourceManager.GetCrystalCostForTime));
        }
    }
}
