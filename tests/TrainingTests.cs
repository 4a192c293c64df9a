/*
 * Loads a returning player with a NEST as room 4 holding a chosen number of housed whelps, plus
 * any extra rooms and housings. Training is then driven through the inspect and train windows.
 * Inspect taps a room and OpenTrain presses its train button, while DequeueFirst and the speed-up
 * button change the queue. Pass steps a frame, jumps the clock and runs 0.2 s, so timers, housing
 * and the static TroopTrainer.troopHousingsFull flag catch up. The tests check costs, timings, the
 * queue cap, housing counts and crystal charges.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using AT = AerialLauncher.AmmoType;

// Training troops in the nest (room 4) of a returning player, through its inspect and train windows;
// one test adds a sleeping quarters (room 5) and an alchemist (room 6).
public class TrainingTests {
    /// <summary>
    /// Repeats the WHELP troop element n times, so 0 gives an empty housing.
    /// </summary>
    static string Whelps(int n) { return string.Concat(Enumerable.Repeat("<troop>WHELP</troop>", n)); }

    /// <summary>
    /// The rooms and housings arguments are raw XML added before the closing tags. The nest's
    /// housing always comes first with housedWhelps whelps, and crystals are set to 100.
    /// </summary>
    static GameFixture Start(int housedWhelps, string rooms = "", string housings = "") {
        var game = GameFixture.ReturningPlayer(p => {
            p.crystal = 100;
            p.castleXml = p.castleXml.Replace("</ConstructionData>", "<room id=\"4\" type=\"NEST\" x=\"-4\" y=\"2\" />" + rooms + "</ConstructionData>");
            p.economyXml = p.economyXml.Replace("</EconomyData>", "<housing room=\"4\">" + Whelps(housedWhelps) + "</housing>" + housings + "</EconomyData>");
        });
        GameFixture.RunUntil(() => false, 0.5f);
        return game;
    }

    /// <summary>
    /// Single throws unless exactly one building of the type exists.
    /// </summary>
    static BuildingPiece Room(BuildingPiece.BuildingType type) { return BuildingPiece.GetAllBuildings().Single(b => b.type == type); }
    static BuildingPiece Nest() { return Room(BuildingPiece.BuildingType.NEST); }

    /// <summary>
    /// A pointer up on the room, the nest by default, opens its inspect window, and the assert
    /// checks that it is showing.
    /// </summary>
    static UIRoomInspectWindow Inspect(BuildingPiece room = null) {
        ExecuteEvents.Execute((room ?? Nest()).gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerUpHandler);
        var inspect = GameFixture.Find<UIRoomInspectWindow>();
        Assert.True(inspect.GetComponent<Animator>().GetBool("showing"));
        return inspect;
    }

    static UITrainWindow OpenTrain(BuildingPiece room = null) {
        Inspect(room).trainButton.onClick.Invoke();
        var train = GameFixture.Find<UITrainWindow>();
        Assert.True(train.isShowing);
        return train;
    }

    // A tap on the first queue slot of the nest's inspect window takes that unit out of the queue.
    static void DequeueFirst() { Inspect().queueUnits[0].GetComponent<UnityEngine.UI.Button>().onClick.Invoke(); }

    /// <summary>
    /// Steps once, moves the clock by the given seconds, then runs 0.2 s so trainers and housing
    /// react. Pass(0) only lets state refresh.
    /// </summary>
    static void Pass(double seconds) {
        Engine.Step();
        Helper.debugJumpedTime += seconds;
        GameFixture.RunUntil(() => false, 0.2f);
    }

    [Fact]
    public void WhelpTrainedInNestIsHousedNextStartsAndInstantCompleteHousesAll() {
        using (Start(0)) {
            var trainer = Nest().GetComponent<TroopTrainer>();
            var housing = Nest().GetComponent<TroopHousing>();
            int mana = StaticGameUtility.GetResource(ResourceManager.ResourceType.MANA);
            var whelp = OpenTrain().unitButtons[0];
            Assert.Equal(AT.WHELP, whelp.unitType);
            // Three whelps cost 75 mana, 25 each.
            for (int i = 0; i < 3; i++) whelp.button.onClick.Invoke();
            Assert.Equal(mana - 75, StaticGameUtility.GetResource(ResourceManager.ResourceType.MANA));
            Pass(10);
            // The unit in training dequeued, the next takes its own 20 s.
            DequeueFirst();
            // After 15 s into the next unit, short of its 20 s, nothing is housed. 10 s more
            // finishes it, leaving one whelp queued.
            Pass(15);
            Assert.Empty(housing.housedTroops);
            Pass(10);
            Assert.Equal(new[] { AT.WHELP }, housing.housedTroops);
            Assert.Single(trainer.trainingQueue);
            Assert.InRange(trainer.GetTimeLeft(), 1, 20);

            var inspect = Inspect();
            Assert.True(inspect.housingUnits[0].gameObject.activeSelf);
            Assert.Equal("1", inspect.housingUnits[0].countLabel.text);
            // Reads 2/10 with one whelp housed and one queued.
            Assert.Equal("2/10", inspect.housingCapacity.text);

            int crystals = StaticGameUtility.GetResource(ResourceManager.ResourceType.CRYSTAL);
            // The cost is taken from the trainer's time left before the tap, and the tap must
            // charge exactly that.
            int cost = ResourceManager.GetCrystalCostForTime(trainer.GetTimeLeft());
            // The queue's time left shown is the time the speed-up charges for.
            Engine.Step();
            Assert.InRange(int.Parse(inspect.timeLabel.text.TrimEnd('s')), trainer.GetTimeLeft() - 1, trainer.GetTimeLeft() + 1);
            // Speeding up finishes the queue, so both whelps end up housed.
            GameFixture.Tap(GameObject.Find("speed up training button").transform);
            Assert.Equal(2, housing.housedTroops.Count);
            Assert.Empty(trainer.trainingQueue);
            Assert.Equal(crystals - cost, StaticGameUtility.GetResource(ResourceManager.ResourceType.CRYSTAL));
        }
    }

    [Fact]
    public void QueueIsLimitedByHousedTroopsStopsWhileFullAndDequeues() {
        using (Start(6)) {
            var trainer = Nest().GetComponent<TroopTrainer>();
            var housing = Nest().GetComponent<TroopHousing>();
            var train = OpenTrain();
            // With 6 whelps housed in a capacity of 10, only 4 of 5 presses queue a unit and the
            // button then disables: housed plus queued reaches 10.
            for (int i = 0; i < 5; i++) train.unitButtons[0].button.onClick.Invoke();
            Assert.Equal(4, trainer.trainingQueue.Count);
            Assert.False(train.unitButtons[0].button.interactable);

            DequeueFirst();
            Assert.Equal(3, trainer.trainingQueue.Count);

            // 10 housed makes the housing full. The flag rises and 25 s trains nothing, so 3 stay
            // queued.
            housing.housedTroops.AddRange(Enumerable.Repeat(AT.WHELP, 4));
            Pass(25);
            Assert.True(TroopTrainer.troopHousingsFull);
            Assert.Equal(3, trainer.trainingQueue.Count);

            // At 8 housed the flag clears. 21 s then houses one whelp, 9 in all, leaving 2 queued.
            housing.housedTroops.RemoveRange(0, 2);
            Pass(0);
            Assert.False(TroopTrainer.troopHousingsFull);
            Pass(21);
            Assert.Equal(9, housing.housedTroops.Count);
            Assert.Equal(2, trainer.trainingQueue.Count);

            // A full trainer whose queue is emptied no longer counts as waiting.
            housing.housedTroops.Add(AT.WHELP);
            // One more whelp makes 10 and full again. Emptying the queue clears the flag even
            // though the housing stays full.
            Pass(0);
            Assert.True(TroopTrainer.troopHousingsFull);
            for (int i = 0; i < 2; i++) DequeueFirst();
            Pass(0);
            Assert.False(TroopTrainer.troopHousingsFull);
        }
    }

    [Fact]
    public void SleepingQuartersShowsItsCountAndASpedUpUnitWithoutRoomStaysQueued() {
        using (Start(10, "<room id=\"5\" type=\"SLEEPING_QUARTERS\" x=\"-8\" y=\"2\" /><room id=\"6\" type=\"ALCHEMIST\" x=\"12\" y=\"2\" />", "<housing room=\"5\">" + Whelps(20) + "</housing>")) {
            // The nest shows its 10 whelps as 10/10, and the quarters show their 20 as 20/20.
            Assert.Equal("10/10", Inspect().housingCapacity.text);
            Assert.Equal("20/20", Inspect(Room(BuildingPiece.BuildingType.SLEEPING_QUARTERS)).housingCapacity.text);

            var alchemist = Room(BuildingPiece.BuildingType.ALCHEMIST);
            var trainer = alchemist.GetComponent<TroopTrainer>();
            // The ALCHEMIST's first unit is a WARRIOR. With the nest and quarters full, speeding
            // it up leaves it queued.
            OpenTrain(alchemist).unitButtons[0].button.onClick.Invoke();
            Assert.True(Inspect(alchemist).queueUnits[0].gameObject.activeInHierarchy);
            GameFixture.Tap(GameObject.Find("speed up training button").transform);
            Assert.Equal(new[] { AT.WARRIOR }, trainer.trainingQueue);
            // A room that trains nothing shows none of the queue slots.
            Assert.DoesNotContain(Inspect(Room(BuildingPiece.BuildingType.SLEEPING_QUARTERS)).queueUnits, u => u.gameObject.activeInHierarchy);
        }
    }

    [Fact]
    public void SpeedUpWithEveryHousingFullShowsAndTakesNoCrystalForAUnitLeftQueued() {
        using (Start(10, "<room id=\"6\" type=\"ALCHEMIST\" x=\"12\" y=\"2\" />")) {
            var alchemist = Room(BuildingPiece.BuildingType.ALCHEMIST);
            OpenTrain(alchemist).unitButtons[0].button.onClick.Invoke();
            var inspect = Inspect(alchemist);
            int crystals = StaticGameUtility.GetResource(ResourceManager.ResourceType.CRYSTAL);
            for (int i = 0; i < 2; i++) {
                // The cost label reads 0 each time, and two speed-ups leave the crystals and the
                // queued WARRIOR as they were.
                Assert.Equal("0", inspect.speedUpTrainingCost.text);
                GameFixture.Tap(GameObject.Find("speed up training button").transform);
            }
            Assert.Equal(crystals, StaticGameUtility.GetResource(ResourceManager.ResourceType.CRYSTAL));
            Assert.Equal(new[] { AT.WARRIOR }, alchemist.GetComponent<TroopTrainer>().trainingQueue);
        }
    }
}
