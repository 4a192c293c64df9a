/*
 * Runs the game against a GameServer.Server to check several flows: registration, and a restart
 * that brings back the username and battle log. It also covers a refused name, the under-attack
 * and client-too-old blocks, and the 45 s sync error for a failed or unexpected request. Each test
 * builds a fresh GameFixture and waits for a view. It edits the server's player through
 * server.Change and reloads through SyncError.RestartGame. Register and Tap drive the register
 * panel and the out-of-sync window's button by invoking onClick.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using GV = GameViewController.GameView;
using Log = dtos.toClient.ListAttacksResultDTO.AttackLog;

// Register, log in, username, battle log and server errors against the server stand-in.
public class NetworkTests {
    /// <summary>
    /// Types the name and presses register. The button is returned so a caller can check whether it
    /// stays disabled.
    /// </summary>
    static Button Register(string name) {
        UIRegister register = GameFixture.Find<UIRegister>();
        register.register.GetComponentInChildren<InputField>().text = name;
        register.registerButton.onClick.Invoke();
        return register.registerButton;
    }

    /// <summary>
    /// Presses the first button under the out-of-sync window. Depending on the window's state it
    /// leaves the block showing, goes back into the game or quits.
    /// </summary>
    static void Tap() {
        GameFixture.Find<UIOutOfSync>().GetComponentInChildren<Button>().onClick.Invoke();
    }

    [Fact]
    public void RegisterNameThenLogInAgainWithBattleLog() {
        using (GameFixture game = new GameFixture()) {
            GameFixture.WaitForView(GV.Register);
            // The client's first contact creates the server's one player, and the client writes
            // that player's uid and castle id to clientConfig.xml. A castle is loaded before any
            // name is chosen.
            GameServer.Server.Player p = game.server.Players.Single();
            string config = File.ReadAllText(Path.Combine(game.dataPath, "clientConfig.xml"));
            Assert.Contains("<uid>" + p.uid + "</uid>", config);
            Assert.Contains("<cid>" + p.castleId + "</cid>", config);
            Assert.NotEmpty(StaticGameUtility.castleData.rooms);
            Register("Tester");
            GameFixture.WaitForView(GV.Main);
            Assert.Equal("Tester", p.username);

            // One attack is logged 60000 before the last login and one 1000 after it. Only the
            // later one counts as new.
            long last = p.lastLogin;
            game.server.Change(() => {
                p.attacks.Add(new Log { attackerName = "Old", timestamp = last - 60000, outcome = gameConfig.GameConfigs.Outcome.FORCES_DEPLETED });
                p.attacks.Add(new Log { attackerName = "Raider", timestamp = last + 1000, outcome = gameConfig.GameConfigs.Outcome.VICTORY, stolenGold = 120 });
            });
            // Restarting loads the stored name and flags the new attack, and the badge shows
            // within a second.
            SyncError.RestartGame();
            GameFixture.WaitForView(GV.Main);
            Assert.Equal("Tester", StaticGameUtility.username);
            Assert.True(StaticGameUtility.newBattleLog);
            GameObject badge = GameFixture.Find<UIBattleLogNotification>().image.gameObject;
            Assert.True(GameFixture.RunUntil(() => badge.activeSelf, 1));

            GameFixture.Find<UIMain>().ShowBattleLog();
            Engine.Step();
            RectTransform list = GameFixture.Find<UIBattleLogList>().list;
            // Two rows of 60 with a spacing of 4.
            Assert.Equal(124, list.rect.height, 1);
            Assert.False(badge.activeSelf);
            // Rows run newest first, and only the attack after the last login has the new marker.
            // An attack logged as VICTORY reads Defeat, and FORCES_DEPLETED reads Victory.
            UIBattleLogRow[] rows = list.GetComponentsInChildren<UIBattleLogRow>();
            Assert.Equal(new[] { "Raider", "Old" }, rows.Select(r => r.attacker.text));
            Assert.Equal(new[] { true, false }, rows.Select(r => r.newMarker.activeSelf));
            Assert.Equal(new[] { "Defeat", "Victory" }, rows.Select(r => r.outcome.text));
            Assert.Equal("120", rows[0].stolenGold.text);
            // Opening the log cleared both the flag and the badge.
            Assert.False(StaticGameUtility.newBattleLog);
            // Opened again, the window's old rows go.
            GameFixture.Find<UIMain>().ShowBattleLog();
            Engine.Step();
            // Still 2 rows after the second opening, not 4.
            Assert.Equal(2, Object.FindObjectsOfType<UIBattleLogRow>().Length);
        }
    }

    [Fact]
    public void RefusedNameShowsServerTextAndOkReenablesButton() {
        using (new GameFixture()) {
            GameFixture.WaitForView(GV.Register);
            // The name "no" is refused. The dialog shows the invalid-name text, and the button
            // stays disabled until OK is pressed.
            Button button = Register("no");
            UIDialogWindow dialog = GameFixture.Find<UIDialogWindow>();
            Assert.True(GameFixture.RunUntil(() => dialog.label.text == LanguageController.GetText("start.register.fail.invalid"), 5));
            Assert.False(button.interactable);
            dialog.dialogButtons[0].button.onClick.Invoke();
            Assert.True(button.interactable);
            Assert.Equal(GV.Register, GameViewBehaviour.currentGameView);
        }
    }

    [Fact]
    public void UnderAttackWaitsThenRestartsAndTooOldQuits() {
        using (GameFixture game = new GameFixture()) {
            GameFixture.WaitForView(GV.Register);
            GameServer.Server.Player p = game.server.Players.Single();
            // An attacker uid with an under-attack end of long.MaxValue blocks the game. The
            // countdown reads 3m 0s, and a tap while the attack lasts stays on the block.
            game.server.Change(() => { p.attackerUid = 99; p.underAttackUntil = long.MaxValue; });
            SyncError.RestartGame();
            GameFixture.WaitForView(GV.ServerBlocks);
            Engine.Step();
            Assert.Equal("3m 0s", GameFixture.Find<UIOutOfSync>().timeRemaining.text);
            Tap();
            Assert.Equal(GV.ServerBlocks, GameViewBehaviour.currentGameView);
            // With the attacker cleared and 180 s run, the 3 minutes are over and the tap returns
            // to Register.
            game.server.Change(() => p.attackerUid = 0);
            Engine.RunFor(180);
            Tap();
            GameFixture.WaitForView(GV.Register);
            // Too old while the under-attack countdown runs: the tap quits at once.
            game.server.Change(() => p.attackerUid = 99);
            SyncError.RestartGame();
            GameFixture.WaitForView(GV.ServerBlocks);
            // Raising the minimum version to 8 makes the next request, the saved tutorial
            // progress, come back as client too old. The tap on that window then quits.
            game.server.minAllowedVersion = 8;
            NetworkManager.GetSingleton().SaveTutorialProgress(TutorialManager.TutorialState.SelectUsername);
            Assert.True(GameFixture.RunUntil(() => GameFixture.Find<UIOutOfSync>().title.text == LanguageController.GetText("errors.client_too_old.title"), 5));
            Tap();
            Assert.True(Engine.quitRequested);
        }
    }

    // A request that fails, or that is answered with JSON that is not the server's.
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void FailingRequestReachesSyncErrorAfter45Seconds(bool serverDown) {
        using (GameFixture game = new GameFixture()) {
            GameFixture.WaitForView(GV.Register);
            // Either the server is stopped and a request is sent, or a message with "{}" as its
            // body is queued for the server's pinkerton path.
            if (serverDown) {
                game.server.Stop();
                NetworkManager.GetSingleton().SaveTutorialProgress(TutorialManager.TutorialState.SelectUsername);
            } else {
                MessageQueue.GetSingleton().AddItem(GameServer.Server.pinkertonPath, "application/json", "{}", null);
            }
            // Five seconds pass without the error view. Setting, not adding, 46 s on
            // Helper.debugJumpedTime puts the request past 45 s, and the error shows within a
            // second. Its button leads back to Start.
            Assert.False(GameFixture.RunUntil(() => GameViewBehaviour.currentGameView == GV.ServerSyncError, 5));
            Helper.debugJumpedTime = 46;
            GameFixture.WaitForView(GV.ServerSyncError, 1);
            Tap();
            GameFixture.WaitForView(GV.Start, 1);
        }
    }

    [Fact]
    public void ServerDownShowsConnectionIssuesAndRetryRegistersOnceItIsUp() {
        // The server is started and stopped before the game exists, so the game's first contact
        // fails.
        GameServer.Server server = new GameServer.Server(0);
        server.Start();
        server.Stop();
        using (new GameFixture(server: server)) {
            UIRegister register = GameFixture.Find<UIRegister>();
            // The connection-issues panel replaces the register panel. Once the server is up
            // again, its retry button reaches Register and the server holds one player.
            Assert.True(GameFixture.RunUntil(() => register.connectionIssues.activeSelf, 5));
            Assert.False(register.register.activeSelf);
            server.Start();
            GameFixture.Tap(register.connectionIssues.GetComponentInChildren<Button>());
            GameFixture.WaitForView(GV.Register);
            Assert.Single(server.Players);
        }
    }
}
