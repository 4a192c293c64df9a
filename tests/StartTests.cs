/*
 * Starts the game without networking but with fake battle logs, and checks that it reaches Main
 * with a non-empty battle log.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Starting the game.
public class StartTests {
    [Fact]
    public void OfflineStartReachesMainWithFakeBattleLogs() {
        using (new GameFixture(networking: false, fakeBattleLogs: true)) {
            GameFixture.WaitForView(GameViewController.GameView.Main);
            Assert.NotEmpty(StaticGameUtility.battleLog);
        }
    }
}
