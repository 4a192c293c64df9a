/*
 * Checks that one LoggingHelper.Logger.Log call reaches Unity Analytics, GameAnalytics and the
 * Pinkerton server, each with its own keys and value shapes. It also checks that Pinkerton's
 * queue, kept in PlayerPrefs through an offline session, is posted by the next online game.
 */
using System.Collections.Generic;
using System.Linq;
using GameAnalyticsSDK;
using UnityEngine;
using UnityEngine.Analytics;
using Xunit;

// The logger's back-ends and Pinkerton's queue.
public class AnalyticsTests {
    const string QueueKey = "pinkerton_log_content";

    [Fact]
    public void EventReachesEveryBackEndWithItsOwnKeys() {
        using (var game = new GameFixture()) {
            GameFixture.WaitForView(GameViewController.GameView.Start);
            var content = new Dictionary<string, object> { { "gold", 5 } };
            // Pinkerton, the last back-end, throws on a key it adds itself; the caller hears nothing.
            LoggingHelper.Logger.Log("t_fail", new Dictionary<string, object> { { "_tf_msg", "x" } });
            LoggingHelper.Logger.Log("t_event", content);

            // The caller's dictionary still holds only gold, so the keys each back-end adds are
            // not written into the one passed in.
            Assert.Single(content);
            Assert.Contains(Analytics.sentEvents, e => e.Key == "t_fail");
            Assert.Contains(GameAnalytics.designEvents, e => e.Key == "t_fail");
            var unity = Analytics.sentEvents.Last(e => e.Key == "t_event").Value;
            Assert.Equal(5, unity["gold"]);
            Assert.Equal(LoggingHelper.GetSessionId(), unity["session_id"]);
            Assert.Equal(Application.version, unity["client_version"]);
            // The _tf_msg key of the failed call does not carry over into the next event.
            Assert.False(unity.ContainsKey("_tf_msg"));
            // GameAnalytics gets one event for the name with no value and one per field, named
            // event:field, with the number as a float: gold 5 becomes "t_event:gold" with 5f.
            Assert.Contains(GameAnalytics.designEvents, e => e.Key == "t_event" && e.Value == null);
            Assert.Contains(GameAnalytics.designEvents, e => e.Key == "t_event:gold" && e.Value == 5f);

            Assert.True(GameFixture.RunUntil(() => game.server.Events.Any(b => b.Contains("t_event")), 10f));
            string posted = game.server.Events.Single(b => b.Contains("t_event"));
            // Pinkerton sends values as strings ("5", not 5), sends the session under _tf_session
            // and leaves out client_version.
            Assert.Contains("\"gold\":\"5\"", posted);
            Assert.Contains("\"_tf_session\":\"" + LoggingHelper.GetSessionId() + "\"", posted);
            Assert.DoesNotContain("client_version", posted);
            Assert.DoesNotContain(game.server.Events, b => b.Contains("t_fail"));
        }
    }

    [Fact]
    public void PinkertonEventStaysQueuedWhileServerIsDownAndIsSentLater() {
        string data;
        using (var offline = new GameFixture(networking: false, editor: true)) {
            data = offline.dataPath;
            GameFixture.WaitForView(GameViewController.GameView.Main);
            Engine.RunFor(6f);
            Assert.Contains("\"tf_scene\":\"Main\"", PlayerPrefs.GetString(QueueKey));
            PlayerPrefs.Save(); // as Unity does on quit
        }
        // Same data path, so this game starts with the queue saved above.
        using (var game = new GameFixture(dataPath: data)) {
            Assert.True(GameFixture.RunUntil(() => !PlayerPrefs.GetString(QueueKey).Contains("<messages>"), 20f));
            // Splitting at tf_scene":" and cutting at the next quote gives the view named in a
            // body, or null when it has none.
            List<string> views = game.server.Events.Select(b => b.Split("tf_scene\":\"").ElementAtOrDefault(1)?.Split('"')[0]).ToList();
            // The offline Start and Main come first, then this session's Start; Single checks Main
            // was posted only once.
            Assert.Equal(new[] { "Start", "Main", "Start" }, views.Take(3));
            Assert.Single(views, "Main");
        }
    }
}
