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

    // Offline, TutorialManager.Init reads the saved state from PlayerPrefs.
    static GameFixture StartWithSaved(State saved) {
        GameFixture game = new GameFixture(networking: false);
        PlayerPrefs.SetString("tutorial_state", saved.ToString());
        GameFixture.WaitForView(GameViewController.GameView.Main);
        return game;
    }

    [Fact]
    public void SavedSelectWoodResumesAtGoToBuildAgainAndYoureDoneEndsAtDone() {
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
