using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

// The engine, the game's statics and the server stand-in are one per process: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the host does: a fresh data folder, the server stand-in on a free loopback port
/// (or networking off), the Init scene, and the loop stepped as fast as it can.
/// </summary>
public sealed class GameFixture : IDisposable {
    public readonly GameServer.Server server;
    public readonly string dataPath;
    public GameServer.Server.Player player;

    public GameFixture(bool networking = true, bool editor = false, bool fakeBattleLogs = false, string dataPath = null, GameServer.Server server = null) {
        this.dataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        if (networking) {
            this.server = server ?? new GameServer.Server(0);
            if (server == null) {
                this.server.Start();
            }
        }
        ReloadStatics();
        HostSettings settings = HostSettings.Parse(new string[0]);
        settings.networking = networking;
        settings.editor = editor;
        settings.fakeBattleLogs = fakeBattleLogs;
        settings.dataPath = this.dataPath;
        settings.serverUrl = networking ? this.server.Url : "http://127.0.0.1:9";
        settings.pinkertonUrl = settings.serverUrl;
        settings.Apply();
        Engine.Reset();
        GameViewBehaviour.currentGameView = GameViewController.GameView.None;
        InitScene.Load();
    }

    static Dictionary<FieldInfo, object> initialStatics;

    // Unity reloads the scripts when play starts: each game starts with the statics of a new process.
    static void ReloadStatics() {
        if (initialStatics == null) {
            initialStatics = new Dictionary<FieldInfo, object>();
            foreach (Type t in typeof(GameViewBehaviour).Assembly.GetTypes()) {
                if (t.IsGenericTypeDefinition) {
                    continue;
                }
                RuntimeHelpers.RunClassConstructor(t.TypeHandle);
                foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    if (!f.IsLiteral && !f.IsInitOnly) {
                        object value = f.GetValue(null);
                        initialStatics[f] = value is IList && !(value is Array) ? new ArrayList((IList)value) : value;
                    }
                }
            }
        }
        foreach (KeyValuePair<FieldInfo, object> pair in initialStatics) {
            object value = pair.Value;
            if (value != null && !(value is string) && !(value is Delegate) && !(value is Array) && !value.GetType().IsValueType) {
                // The initialisers make lists (kept with their first items), dictionaries and data objects: a fresh one of each.
                value = Activator.CreateInstance(pair.Key.FieldType.IsAssignableFrom(value.GetType()) ? value.GetType() : pair.Key.FieldType);
                if (pair.Value is ArrayList) {
                    foreach (object item in (ArrayList)pair.Value) {
                        ((IList)value).Add(item);
                    }
                }
            }
            pair.Key.SetValue(null, value);
        }
    }

    // A returning player past the tutorial, set up on a fresh server stand-in, logged in to Main.
    public static GameFixture ReturningPlayer(Action<GameServer.Server.Player> setUp = null) {
        GameServer.Server server = new GameServer.Server(0);
        server.Start();
        GameServer.Server.Player player = server.AddPlayer("Tester");
        player.tutorialProgress = "Done";
        if (setUp != null) {
            setUp(player);
        }
        GameFixture game = new GameFixture(server: server);
        game.player = player;
        ClientConfig.uid = player.uid;
        ClientConfig.cid = player.castleId;
        WaitForView(GameViewController.GameView.Main);
        return game;
    }

    public static bool RunUntil(Func<bool> condition, float maxGameSeconds = 30f) {
        return Engine.RunUntil(condition, maxGameSeconds);
    }

    public static void WaitForView(GameViewController.GameView view, float maxGameSeconds = 30f) {
        Assert.True(RunUntil(() => GameViewBehaviour.currentGameView == view, maxGameSeconds),
            "expected view " + view + ", still in " + GameViewBehaviour.currentGameView);
    }

    // A player's tap where the element shows on the screen, on the frame after what the test did: a press and a
    // release through the event system.
    public static void Tap(Component element) {
        TapAt(InitScene.uiCamera.WorldToScreenPoint(element.transform.position));
    }

    public static void TapAt(Vector2 screen) {
        Engine.Step();
        Input.mousePosition = screen;
        Input.SimulateMouseButton(0, true);
        Engine.Step();
        Input.SimulateMouseButton(0, false);
        Engine.Step();
    }

    public static Vector2 At(float x, float y) { return Camera.main.WorldToScreenPoint(new Vector3(x, y, 0)); }

    public static void Drag(GameObject target, params Vector2[] points) {
        var e = new PointerEventData(EventSystem.current) { position = points[0] };
        ExecuteEvents.Execute(target, e, ExecuteEvents.beginDragHandler);
        foreach (var p in points.Skip(1)) {
            e.position = Input.mousePosition = p;
            ExecuteEvents.Execute(target, e, ExecuteEvents.dragHandler);
            RunUntil(() => false, 0.05f);
        }
        ExecuteEvents.Execute(target, e, ExecuteEvents.endDragHandler);
        RunUntil(() => false, 0.05f);
    }

    public static BuildingPiece DragRoom(BuildingPiece.BuildingType type, float x, float y) {
        var button = GameObject.Find(type.ToString().ToLower() + " room button");
        Vector2 from = InitScene.uiCamera.WorldToScreenPoint(button.transform.position);
        Drag(button, from, from + new Vector2(0, 150), from + new Vector2(0, 160), At(x, y));
        return BuildingPiece.GetAllBuildings().SingleOrDefault(b => b.type == type && !b.isBuilt);
    }

    // A 60° flick whose drag length gives the speed that lands on the target.
    public static void Throw(Vector3 target) {
        var l = UnityEngine.Object.FindObjectsOfType<AerialLauncher>().First(x => x.controlStyle == 0);
        Vector3 d = target - l.launchPosition.position;
        float v = Mathf.Sqrt(9.81f * d.x * d.x / (d.x * 0.866f - d.y * 0.5f));
        var e = new PointerEventData(null);
        GameObject area = GameObject.Find("launcher drop area");
        ExecuteEvents.Execute(area, e, ExecuteEvents.beginDragHandler);
        e.position -= new Vector2(0.5f, 0.866f) * v / l.startSpeed / l.maxForce / 10 * Screen.width;
        ExecuteEvents.Execute(area, e, ExecuteEvents.dragHandler);
        ExecuteEvents.Execute(area, e, ExecuteEvents.endDragHandler);
    }

    public static T Find<T>() where T : UnityEngine.Object {
        T found = UnityEngine.Object.FindObjectOfType<T>();
        Assert.True(found != null, "no " + typeof(T).Name + " in the scene");
        return found;
    }

    public void Dispose() {
        Engine.Reset();
        if (server != null) {
            server.Stop();
        }
    }
}
