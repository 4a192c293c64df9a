/*
 * Drives the running game through GameFixture to check the tutorial from registration to its end,
 * and the rules for resuming and ending it. RunIntegrationTest hands named integration tests to
 * IntegrationTestRunner inside a fresh fixture. The long test taps its way through each
 * TutorialState using small helpers that wait on TutorialManager.tutorialState, then let the
 * engine run on a little. It then opens a second fixture on the first one's data path and server,
 * checks that the game resumes and finishes, and checks that the server records "Done".
 * StartWithSaved seeds a saved state in PlayerPrefs with networking off, so resume and end rules
 * can be checked one at a time.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static GameFixture;
using State = TutorialManager.TutorialState;

// The project's integration tests through the host's --test path; the tutorial's resume and end rules.
public class TutorialTests {
    /// <summary>
    /// The fixture is disposed after the run whether it passed or failed. With no last runner, the
    /// ?. yields null and the message ends after the name.
    /// </summary>
    static void RunIntegrationTest(string name) {
        using (new GameFixture()) {
            // Run returns whether the named test passed. The 120f is passed to the runner as its
            // limit.
            Assert.True(IntegrationTestRunner.Run(name, 120f), name + ": " + IntegrationTestRunner.lastRunner?.failureMessage);
        }
    }

    [Fact]
    public void TestRegisterPassesThroughTheHost() {
        RunIntegrationTest("TestRegister");
    }

    [Fact]
    public void TestTutorialPassesThroughTheHost() {
        RunIntegrationTest("TestTutorial");
    }

    /// <summary>
    /// Ammo buttons can appear late, so this waits up to 5 s for one of the wanted type. It then
    /// taps the first match, and First throws if none ever appeared.
    /// </summary>
    static void SelectAmmo(AerialLauncher.AmmoType type) {
        UIAttack attack = Find<UIAttack>();
        RunUntil(() => attack.GetAmmoButtons().Any(b => b.ammoType == type), 5f);
        GameFixture.Tap(attack.GetAmmoButtons().First(b => b.ammoType == type));
    }

    /// <summary>
    /// GameObject.Find matches only active objects, so the named object must be active at the
    /// moment of the tap.
    /// </summary>
    static void Tap(string name) => GameFixture.Tap(GameObject.Find(name).transform);

    /// <summary>
    /// Fails with both the actual and the expected state if the state is not reached in time.
    /// Otherwise it runs the engine one second more before returning.
    /// </summary>
    static void Reach(State state, float seconds = 10f) {
        Assert.True(RunUntil(() => TutorialManager.tutorialState == state, seconds), "at " + TutorialManager.tutorialState + ", not " + state);
        Engine.RunFor(1f);
    }

    /// <summary>
    /// Taps the dialog controller's speech bubble, which is how each dialog step is advanced here.
    /// </summary>
    static void Bubble() => GameFixture.Tap(Find<TutorialDialogController>().speechBubbleButton);

    /// <summary>
    /// Writes the name straight into the input field and taps the register button. It does not wait
    /// for the result, so callers wait for the next view themselves.
    /// </summary>
    static void SendName(string name) {
        UIRegister register = Find<UIRegister>();
        register.register.GetComponentInChildren<InputField>().text = name;
        GameFixture.Tap(register.registerButton);
    }

    /// <summary>
    /// Sends pointerUp directly to the first building of that type, skipping any screen raycast.
    /// First throws if no such building exists.
    /// </summary>
    static void TapRoom(BuildingPiece.BuildingType type) {
        var room = BuildingPiece.GetAllBuildings().First(b => b.type == type);
        ExecuteEvents.Execute(room.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerUpHandler);
        Engine.RunFor(1f);
    }

    // A new player registers at start and plays the tutorial by taps, quits once the nest is
    // validated, and plays on from where the game resumes (the nest's training) to Done.
    [Fact]
    public void NewPlayerPlaysTheTutorialByTapsQuitsAfterTheNestAndResumesToDone() {
        using (GameFixture first = new GameFixture()) {
            WaitForView(GameViewController.GameView.Register);
            SendName("Tester");
            WaitForView(GameViewController.GameView.Main);
            Reach(State.Welcome);
            Assert.Equal(LanguageController.GetText("tutorial.welcome.1"), Find<TutorialDialogController>().dialogText.text);
            Bubble();
            // The welcome dialog takes two bubble taps, one second apart, before the gold
            // generator step.
            Engine.RunFor(1f);
            Bubble();
            Reach(State.GoldGeneratorIntroduction);
            TapRoom(BuildingPiece.BuildingType.GOLD_GENERATOR);
            Bubble();
            Reach(State.GoToBuild);
            Tap(InitScene.BuildButtonName);
            Reach(State.BuildFirstRoom);
            Tap("rooms toggle");
            Engine.RunFor(1f);
            Tap("defensive rooms tab");
            Engine.RunFor(1f);
            DragRoom(BuildingPiece.BuildingType.HARPOON_DEF, -4, 2);
            Reach(State.FirstValidate);
            Tap("validate button");
            Reach(State.ReturnToMain);
            Bubble();
            Reach(State.EnemyAttacks);
            Bubble();
            Reach(State.WatchAttack);
            // The cinematic ends 20 s (on the clock) after it started, once its whelps are gone.
            Engine.RunFor(40f);
            // Moves the game clock a further 20 s on top of the 40 s engine run.
            Helper.debugJumpedTime += 20;
            Reach(State.RevengeAttack);
            Bubble();
            Reach(State.SelectAmmo);
            SelectAmmo(AerialLauncher.AmmoType.AMMO_STONE);
            Reach(State.FireAtCastle);
            // Three stone shots at the first building's position, two seconds apart.
            for (int shot = 0; shot < 3; shot++) {
                Throw(BuildingPiece.GetAllBuildings()[0].transform.position);
                Engine.RunFor(2f);
            }
            Reach(State.SelectWhelp);
            // The whelp ammo is whichever type TutorialManager.TutorialDragonType names.
            SelectAmmo(TutorialManager.TutorialDragonType);
            Reach(State.DeployTroops);
            TapAt(At(0, 10));
            Reach(State.FinishAttack);
            // The last whelps, dropped on what is left, one at a time.
            for (int k = 0; k < 30 && TutorialManager.tutorialState == State.FinishAttack; k++) {
                // Taps only when no soldier is alive, so one whelp is out at a time. The loop ends
                // after 30 rounds, about 60 s, or as soon as the state leaves FinishAttack.
                if (Object.FindObjectOfType<SoldierBaseController>() == null) {
                    TapAt(Camera.main.WorldToScreenPoint(BuildingPiece.GetAllBuildings()[0].transform.position));
                }
                Engine.RunFor(2f);
            }
            Reach(State.AttackResult);
            Tap("continue button");
            Reach(State.GoToBuildAgain);
            Tap("return button");
            WaitForView(GameViewController.GameView.Main);
            Tap(InitScene.BuildButtonName);
            Reach(State.SelectWood);
            Tap("wood button");
            Reach(State.BuildFirstWalls);
            // Two drags draw an L-shaped wall: left along y=2 from x=-18 to x=-26, then down along
            // x=-26 from y=2 to y=-4.
            Drag(GameObject.Find("wall draw area"), At(-18, 2), At(-26, 2));
            Drag(GameObject.Find("wall draw area"), At(-26, 2), At(-26, -4));
            Reach(State.BuildNest);
            Tap("rooms toggle");
            Engine.RunFor(1f);
            Tap("army rooms tab");
            Engine.RunFor(1f);
            DragRoom(BuildingPiece.BuildingType.NEST, -22, 5);
            Reach(State.VerifyAgain);
            Tap("validate button");
            // The first session stops at GoToTrain. This is the point the player quits, after the
            // nest is validated.
            Reach(State.GoToTrain);

            // Reusing the first fixture's data path and server stands for a restart of the same
            // player. The outer fixture is disposed only after this one.
            using (GameFixture game = new GameFixture(dataPath: first.dataPath, server: first.server)) {
                WaitForView(GameViewController.GameView.Main);
                Reach(State.GoToTrain);
                Engine.RunFor(2f);
                TapRoom(BuildingPiece.BuildingType.NEST);
                Tap("train button");
                Reach(State.TrainWhelps);
                GameFixture.Tap(Find<UITrainWindow>().unitButtons[0].button);
                Reach(State.SelectUsername);
                WaitForView(GameViewController.GameView.Register);
                SendName("Lord");
                Reach(State.YoureDone);
                Bubble();
                // Single also asserts that the server holds exactly one player across both
                // sessions.
                GameServer.Server.Player player = game.server.Players.Single();
                Assert.True(RunUntil(() => player.tutorialProgress == "Done", 5f), "server: " + player.tutorialProgress);
                Assert.Equal("Lord", player.username);
                // Rooms held still through the tutorial move again once it is done.
                Tap(InitScene.BuildButtonName);
                WaitForView(GameViewController.GameView.Build);
                var nest = BuildingPiece.GetAllBuildings().First(b => b.type == BuildingPiece.BuildingType.NEST).GetComponent<MovableObject>();
                // A pointerDown on the nest must select it now that the tutorial is done.
                ExecuteEvents.Execute(nest.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerDownHandler);
                Engine.RunFor(1f);
                Assert.True(nest.selected);
            }
        }
    }

    // Offline, TutorialManager.Init reads the saved state from PlayerPrefs.
    static GameFixture StartWithSaved(State saved) {
        GameFixture game = new GameFixture(networking: false);
        PlayerPrefs.SetString("tutorial_state", saved.ToString());
        GameFixture.WaitForView(GameViewController.GameView.Main);
        return game;
    }

    /// <summary>
    /// Each saved state gets its own offline fixture, so the three cases share no game state.
    /// </summary>
    [Fact]
    public void SavedSelectWoodResumesAtGoToBuildAgainAndYoureDoneEndsAtDone() {
        using (StartWithSaved(State.GoldGeneratorIntroduction)) {
            // Main's attack button is hidden until ReturnToMain.
            Engine.Step();
            Assert.Equal(0, GameObject.Find("attack button").GetComponent<CanvasGroup>().alpha);
        }
        using (StartWithSaved(State.SelectWood)) {
            // A save at SelectWood resumes at GoToBuildAgain rather than at SelectWood, and the
            // new state is written back to PlayerPrefs.
            Assert.True(GameFixture.RunUntil(() => TutorialManager.tutorialState == State.GoToBuildAgain, 5f),
                "resumed at " + TutorialManager.tutorialState);
            Assert.Equal("GoToBuildAgain", PlayerPrefs.GetString("tutorial_state"));
        }
        using (StartWithSaved(State.YoureDone)) {
            Assert.True(GameFixture.RunUntil(() => TutorialManager.tutorialState == State.YoureDone, 5f));
            Button bubble = GameFixture.Find<TutorialDialogController>().speechBubbleButton;
            // The wait's result is ignored. The click is then invoked directly on the button.
            GameFixture.RunUntil(() => bubble.gameObject.activeInHierarchy, 5f);
            bubble.onClick.Invoke();
            Assert.True(GameFixture.RunUntil(() => TutorialManager.tutorialState == State.Done, 5f),
                "after YoureDone: " + TutorialManager.tutorialState);
            Assert.Equal("Done", PlayerPrefs.GetString("tutorial_state"));
            // Reporting another objective after Done leaves the state at Done.
            GameFixture.Find<TutorialManager>().OnTutorialObjectiveCompleted();
            Engine.RunFor(2f);
            Assert.Equal(State.Done, TutorialManager.tutorialState);
        }
    }
}
