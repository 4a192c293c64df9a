using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using State = TutorialManager.TutorialState;

// Jobs 18 and 5: the project's integration tests through the host's --test path; the tutorial's resume and end rules.
public class TutorialTests {
    static void RunIntegrationTest(string name) {
        using (new GameFixture()) {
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

    // Jobs 2, 4, 5 in one session: the name chosen at start leaves the first line in place, and the Register
    // view shown again at SelectUsername sends the new name with its button.
    [Fact]
    public void NameAtStartKeepsFirstLineAndSelectUsernameEndsAtDone() {
        using (GameFixture game = new GameFixture()) {
            GameFixture.WaitForView(GameViewController.GameView.Register);
            UIRegister register = GameFixture.Find<UIRegister>();
            TutorialDialogController dialog = GameFixture.Find<TutorialDialogController>();
            void Shows(string key) => Assert.True(GameFixture.RunUntil(() => dialog.speechBubbleButton.gameObject.activeInHierarchy
                && dialog.dialogText.text == LanguageController.GetText(key), 10f), key + ": " + dialog.dialogText.text);
            void Send(string name) {
                register.register.GetComponentInChildren<InputField>().text = name;
                register.registerButton.OnPointerClick(null);
            }
            Send("Tester");
            GameFixture.WaitForView(GameViewController.GameView.Main);
            Shows("tutorial.welcome.1");
            dialog.speechBubbleButton.onClick.Invoke();
            Shows("tutorial.welcome.2");
            // The phases between are skipped: from TrainWhelps, Welcome's last tap leads on to SelectUsername.
            TutorialManager.tutorialState = State.TrainWhelps;
            dialog.speechBubbleButton.onClick.Invoke();
            GameFixture.WaitForView(GameViewController.GameView.Register);
            Shows("tutorial.selectusername.1");
            Send("Lord");
            Shows("tutorial.youredone.1");
            Assert.Equal(GameViewController.GameView.Main, GameViewBehaviour.currentGameView);
            dialog.speechBubbleButton.onClick.Invoke();
            GameServer.Server.Player player = game.server.Players.Single();
            Assert.True(GameFixture.RunUntil(() => player.tutorialProgress == "Done", 5f), "server: " + player.tutorialProgress);
            Assert.Equal("Lord", player.username);
        }
    }

    // Offline, TutorialManager.Init reads the saved state from PlayerPrefs.
    static GameFixture StartWithSaved(State saved) {
        GameFixture game = new GameFixture(networking: false);
        PlayerPrefs.SetString("tutorial_state", saved.ToString());
        GameFixture.WaitForView(GameViewController.GameView.Main);
        return game;
    }

    [Fact]
    public void SavedSelectWoodResumesAtGoToBuildAgainAndYoureDoneEndsAtDone() {
        using (StartWithSaved(State.GoldGeneratorIntroduction)) {
            // Main's attack button is hidden until ReturnToMain.
            Engine.Step();
            Assert.Equal(0, GameObject.Find("attack button").GetComponent<CanvasGroup>().alpha);
        }
        using (StartWithSaved(State.SelectWood)) {
            Assert.True(GameFixture.RunUntil(() => TutorialManager.tutorialState == State.GoToBuildAgain, 5f),
                "resumed at " + TutorialManager.tutorialState);
            Assert.Equal("GoToBuildAgain", PlayerPrefs.GetString("tutorial_state"));
        }
        using (StartWithSaved(State.YoureDone)) {
            Assert.True(GameFixture.RunUntil(() => TutorialManager.tutorialState == State.YoureDone, 5f));
            Button bubble = GameFixture.Find<TutorialDialogController>().speechBubbleButton;
            GameFixture.RunUntil(() => bubble.gameObject.activeInHierarchy, 5f);
            bubble.onClick.Invoke();
            Assert.True(GameFixture.RunUntil(() => TutorialManager.tutorialState == State.Done, 5f),
                "after YoureDone: " + TutorialManager.tutorialState);
            Assert.Equal("Done", PlayerPrefs.GetString("tutorial_state"));
            GameFixture.Find<TutorialManager>().OnTutorialObjectiveCompleted();
            Engine.RunFor(2f);
            Assert.Equal(State.Done, TutorialManager.tutorialState);
        }
    }
}
