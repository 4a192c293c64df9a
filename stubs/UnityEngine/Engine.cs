// Stands in for the Unity player's frame loop and scene manager: the host and the tests drive the game through this class.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

namespace UnityEngine {
    public static class Engine {
        // Set by Application.Quit; the Run* loops stop when it is set.
        public static bool quitRequested;

        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<GameObject> gameObjects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<KeyValuePair<string, bool>> pendingLoads = new List<KeyValuePair<string, bool>>();
        static readonly List<GameObject> pendingActivation = new List<GameObject>();
        static readonly Dictionary<(Type, string, int), MethodInfo> messageCache = new Dictionary<(Type, string, int), MethodInfo>();
        static int suspendDepth;
        static bool inFrame;
        static bool loading;
        static float fixedAccumulator;
        static readonly List<MonoBehaviour> startQueue = new List<MonoBehaviour>();

        // ---- host-facing ----

        // build creates the scene's objects. As when Unity loads a scene, Awake/OnEnable of what it builds run
        // only after build returns (so fields set during build are in place); Start runs in the next frame.
        public static void RegisterScene(string name, Action build) { scenes[name] = build; }

        // Destroys every object (DontDestroyOnLoad ones too), drops coroutines and pending loads,
        // puts time back to 0 and reloads PlayerPrefs from disk.
        public static void Reset() {
            // OnDestroy may create objects: repeat a few times.
            for (int pass = 0; pass < 5; pass++) {
                bool any = false;
                // Unity has no such reset. Only root objects are destroyed directly, and their
                // children go with them. At most five passes run, so objects that OnDestroy keeps
                // creating in every pass may outlive the reset.
                foreach (GameObject go in gameObjects.ToArray()) {
                    if (!go.m_destroyed && !go.m_isAsset && ReferenceEquals(go.m_transform.m_parent, null)) {
                        DestroyNow(go);
                        any = true;
                    }
                }
                if (!any) break;
            }
            gameObjects.RemoveAll(g => g.m_destroyed);
            behaviours.RemoveAll(b => b.m_destroyed);
            destroyQueue.Clear();
            pendingLoads.Clear();
            pendingActivation.Clear();
            startQueue.Clear();
            suspendDepth = 0;
            inFrame = false;
            loading = false;
            fixedAccumulator = 0f;
            quitRequested = false;
            Time.ResetAll();
            Application.ResetState();
            PlayerPrefs.Reload();
        }

        // One frame: FixedUpdate per fixed step due, Start for new scripts, Update, coroutines, LateUpdate,
        // then the deferred destroys and a pending level load.
        public static void Step(float dt = 1f / 30f) {
            inFrame = true;
            try {
                Time.frameCount++;
                Time.unscaledDeltaTime = dt;
                Time.unscaledTime += dt;
                float scaled = dt * Time.timeScale;
                fixedAccumulator += scaled;
                // Unlike Unity, which caps the time one frame feeds to fixed steps
                // (Time.maximumDeltaTime), every due step runs here: a dt of 1 with a fixed step
                // of 0.02 runs FixedUpdate and Physics2D.Simulate 50 times. The 1e-6 slack keeps
                // float rounding from dropping a step that is due, and a fixed step of 0 or less
                // runs none.
                while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6f && Time.fixedDeltaTime > 0f) {
                    fixedAccumulator -= Time.fixedDeltaTime;
                    Time.fixedTime += Time.fixedDeltaTime;
                    Time.time = Time.fixedTime;
                    Time.deltaTime = Time.fixedDeltaTime;
                    RunStarts();
                    Broadcast("FixedUpdate");
                    RunPhysics(Time.fixedDeltaTime);
                }
                Time.time = Time.fixedTime + fixedAccumulator;
                Time.deltaTime = scaled;
                RunStarts();
                Broadcast("Update");
                RunCoroutines();
                RunStarts();
                Broadcast("LateUpdate");
                ProcessDestroys();
                ProcessLoads();
            } finally {
                inFrame = false;
            }
        }

        // Steps until the condition holds (true) or maxGameSeconds of game time pass (false).
        public static bool RunUntil(Func<bool> condition, float maxGameSeconds, float dt = 1f / 30f) {
            float end = Time.unscaledTime + maxGameSeconds;
            while (true) {
                if (condition()) return true;
                if (quitRequested || Time.unscaledTime >= end - 1e-6f) return false;
                Step(dt);
            }
        }

        public static void RunFor(float gameSeconds, float dt = 1f / 30f) {
            float end = Time.unscaledTime + gameSeconds;
            while (!quitRequested && Time.unscaledTime < end - 1e-6f) Step(dt);
        }

        // Runs frames paced to the wall clock (at most 60 a second) until stop() holds or Application.Quit.
        public static void RunRealTime(Func<bool> stop = null) {
            Stopwatch clock = Stopwatch.StartNew();
            double last = 0;
            while (!quitRequested && (stop == null || !stop())) {
                double now = clock.Elapsed.TotalSeconds;
                // A stall counts as at most 0.1 s of game time, where Unity's default cap on
                // Time.deltaTime is a third of a second; frames closer than 1/60 s wait instead of
                // stepping.
                float dt = (float)Math.Min(now - last, 0.1);
                if (dt < 1f / 60f) {
                    System.Threading.Thread.Sleep(1);
                    continue;
                }
                last = now;
                Step(dt);
            }
        }

        // ---- registry ----

        internal static void RegisterGameObject(GameObject go) { gameObjects.Add(go); }

        internal static IEnumerable<GameObject> LiveGameObjects() {
            foreach (GameObject go in gameObjects.ToArray()) {
                if (!go.m_destroyed && !go.IsAsset) yield return go;
            }
        }

        // Live objects of the type on active game objects (GameObjects themselves, or components incl. by interface).
        internal static List<object> FindLive(Type type) {
            List<object> res = new List<object>();
            bool wantGo = type.IsAssignableFrom(typeof(GameObject));
            foreach (GameObject go in gameObjects) {
                if (go.m_destroyed || !go.activeInHierarchy || go.IsAsset) continue;
                if (wantGo) res.Add(go);
                foreach (Component c in go.m_components) {
                    if (!c.m_destroyed && type.IsInstanceOfType(c)) res.Add(c);
                }
            }
            return res;
        }

        internal static void MarkAsset(GameObject go) {
            go.m_isAsset = true;
            pendingActivation.Remove(go);
        }

        // ---- activation (Awake / OnEnable / OnDisable) ----

        internal static void ComponentAdded(Component c) {
            if (!(c is MonoBehaviour mb)) return;
            behaviours.Add(mb);
            GameObject go = c.m_gameObject;
            if (!go.activeInHierarchy || go.IsAsset) return;
            if (suspendDepth > 0) { pendingActivation.Add(go); return; }
            ActivateBehaviour(mb);
        }

        // Sends Awake (first time) and OnEnable to the scripts of an object that became active in the hierarchy.
        internal static void Activate(GameObject go) {
            if (go.IsAsset) return;
            if (suspendDepth > 0) { pendingActivation.Add(go); return; }
            ActivateTree(go);
        }

        static void ActivateTree(GameObject go) {
            if (go.m_destroyed || !go.activeInHierarchy) return;
            foreach (Component c in go.m_components.ToArray()) {
                if (c is MonoBehaviour mb) ActivateBehaviour(mb);
            }
            foreach (Transform child in go.m_transform.m_children.ToArray()) ActivateTree(child.m_gameObject);
        }

        static void ActivateBehaviour(MonoBehaviour mb) {
            if (mb.m_destroyed || !mb.m_gameObject.activeInHierarchy) return;
            if (!mb.m_awakeCalled) {
                mb.m_awakeCalled = true;
                CallMessage(mb, "Awake");
                mb.m_awakeDone = true;
            }
            if (mb.m_awakeDone && mb.m_enabled && !mb.m_onEnableCalled && !mb.m_destroyed && mb.m_gameObject.activeInHierarchy) {
                mb.m_onEnableCalled = true;
                if (!mb.m_started) startQueue.Add(mb);
                CallMessage(mb, "OnEnable");
            }
        }

        // Sends OnDisable to the scripts of an object that became inactive, and stops their coroutines.
        internal static void Deactivate(GameObject go) {
            foreach (Component c in go.m_components.ToArray()) {
                if (c is MonoBehaviour mb) {
                    mb.StopAllCoroutines();
                    if (mb.m_onEnableCalled) {
                        mb.m_onEnableCalled = false;
                        CallMessage(mb, "OnDisable");
                    }
                }
            }
            foreach (Transform child in go.m_transform.m_children.ToArray()) {
                if (child.m_gameObject.m_activeSelf) Deactivate(child.m_gameObject);
            }
        }

        internal static void EnabledChanged(MonoBehaviour mb) {
            if (mb.m_destroyed || ReferenceEquals(mb.m_gameObject, null)) return;
            if (mb.m_enabled) {
                if (!mb.m_gameObject.activeInHierarchy || mb.m_gameObject.IsAsset) return;
                if (suspendDepth > 0) { pendingActivation.Add(mb.m_gameObject); return; }
                ActivateBehaviour(mb);
            } else if (mb.m_onEnableCalled) {
                mb.m_onEnableCalled = false;
                CallMessage(mb, "OnDisable");
            }
        }

        // While suspended (scene build, Instantiate) Awake/OnEnable wait until the whole set of objects is ready.
        internal static void Suspend() { suspendDepth++; }

        internal static void Resume() {
            if (--suspendDepth > 0) return;
            while (pendingActivation.Count > 0) {
                GameObject[] list = pendingActivation.ToArray();
                pendingActivation.Clear();
                foreach (GameObject go in list) {
                    if (!go.IsAsset) ActivateTree(go);
                }
            }
        }

        // ---- messages ----

        static MethodInfo FindMessage(Type type, string name, int argCount) {
            var key = (type, name, argCount);
            if (messageCache.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType) {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == argCount) {
                        found = m;
                        break;
                    }
                }
                if (found != null) break;
            }
            messageCache[key] = found;
            return found;
        }

        internal static bool HasMessage(MonoBehaviour mb, string name) { return FindMessage(mb.GetType(), name, 0) != null; }

        // Calls a message by name (the most derived declaration, any visibility); an exception is logged, not thrown.
        // A message returning IEnumerator is started as a coroutine, as Unity does.
        internal static void CallMessage(MonoBehaviour mb, string name, params object[] args) {
            MethodInfo m = FindMessage(mb.GetType(), name, args.Length);
            if (m == null && args.Length == 1) m = FindMessage(mb.GetType(), name, 0);
            if (m == null) return;
            try {
                object r = m.Invoke(mb, args.Length == 0 || m.GetParameters().Length == 0 ? null : args);
                // Any message returning IEnumerator becomes a coroutine here, Update included,
                // which Unity does not run as a coroutine; it starts only if the script is alive
                // and its object active.
                if (r is IEnumerator routine && !mb.m_destroyed && mb.m_gameObject.activeInHierarchy) mb.StartCoroutine(routine);
            } catch (TargetInvocationException e) {
                Debug.LogException(e.InnerException ?? e);
            } catch (Exception e) {
                Debug.LogException(e);
            }
        }

        // Start for every script enabled since the last call, before its first FixedUpdate/Update/LateUpdate.
        static void RunStarts() {
            while (startQueue.Count > 0) {
                MonoBehaviour[] list = startQueue.ToArray();
                startQueue.Clear();
                foreach (MonoBehaviour mb in list) {
                    if (!mb.m_started && mb.m_onEnableCalled && !mb.m_destroyed) {
                        mb.m_started = true;
                        CallMessage(mb, "Start");
                    }
                }
            }
        }

        static void Broadcast(string message) {
            foreach (MonoBehaviour mb in behaviours.ToArray()) {
                if (mb.m_started && mb.m_onEnableCalled && !mb.m_destroyed && HasMessage(mb, message)) CallMessage(mb, message);
            }
        }

        static void RunPhysics(float step) {
            try {
                Physics2D.Simulate(step);
            } catch (Exception e) {
                Debug.LogException(e);
            }
        }

        // ---- coroutines ----

        static void RunCoroutines() {
            foreach (MonoBehaviour mb in behaviours.ToArray()) {
                if (mb.m_destroyed || mb.m_coroutines.Count == 0) continue;
                foreach (Coroutine co in mb.m_coroutines.ToArray()) {
                    if (!co.done && co.Ready) AdvanceCoroutine(co);
                }
            }
        }

        // Runs the coroutine until its next yield and records what it waits for.
        internal static void AdvanceCoroutine(Coroutine co) {
            co.waitingFor = null;
            co.waitingForWWW = null;
            while (!co.done) {
                if (co.owner.m_destroyed || !co.owner.m_coroutines.Contains(co)) { co.done = true; break; }
                IEnumerator top = co.stack.Peek();
                bool moved;
                try {
                    moved = top.MoveNext();
                } catch (Exception e) {
                    Debug.LogException(e);
                    Finish(co);
                    return;
                }
                if (co.done) return;
                if (!moved) {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                object y = top.Current;
                co.resumeFrame = Time.frameCount + 1;
                co.resumeTime = 0f;
                if (y is IEnumerator nested) {
                    co.stack.Push(nested);
                    continue;
                }
                if (y is WaitForSeconds w) {
                    co.resumeTime = Time.time + w.seconds;
                } else if (y is Coroutine other) {
                    co.waitingFor = other;
                } else if (y is WWW www) {
                    co.waitingForWWW = www;
                }
                return;
            }
        }

        static void Finish(Coroutine co) {
            co.done = true;
            co.owner.m_coroutines.Remove(co);
        }

        // ---- destroy ----

        internal static void QueueDestroy(Object obj) {
            if (!destroyQueue.Contains(obj)) destroyQueue.Add(obj);
        }

        static void ProcessDestroys() {
            while (destroyQueue.Count > 0) {
                Object[] list = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (Object o in list) {
                    if (Object.IsAlive(o)) DestroyNow(o);
                }
            }
            gameObjects.RemoveAll(g => g.m_destroyed);
            behaviours.RemoveAll(b => b.m_destroyed);
        }

        // Destroys at once: OnDisable and OnDestroy (for scripts that were awake), then the object reads as null.
        internal static void DestroyNow(Object obj) {
            if (!Object.IsAlive(obj)) return;
            if (obj is GameObject go) {
                List<GameObject> all = new List<GameObject>();
                CollectTree(go, all);
                foreach (GameObject g in all) {
                    foreach (Component c in g.m_components.ToArray()) {
                        if (c is MonoBehaviour mb) SendDestroyMessages(mb);
                    }
                }
                if (!ReferenceEquals(go.m_transform.m_parent, null)) go.m_transform.m_parent.m_children.Remove(go.m_transform);
                foreach (GameObject g in all) {
                    foreach (Component c in g.m_components) c.m_destroyed = true;
                    g.m_destroyed = true;
                    pendingActivation.Remove(g);
                }
            } else if (obj is Transform) {
                Debug.LogError("Destroying the Transform component is not permitted; destroy the GameObject instead.");
            } else if (obj is Component comp) {
                if (comp is MonoBehaviour mb) SendDestroyMessages(mb);
                comp.m_destroyed = true;
                comp.m_gameObject?.m_components.Remove(comp);
            } else {
                obj.m_destroyed = true;
            }
        }

        static void SendDestroyMessages(MonoBehaviour mb) {
            mb.StopAllCoroutines();
            if (mb.m_onEnableCalled) {
                mb.m_onEnableCalled = false;
                CallMessage(mb, "OnDisable");
            }
            if (mb.m_awakeCalled) CallMessage(mb, "OnDestroy");
        }

        static void CollectTree(GameObject go, List<GameObject> all) {
            all.Add(go);
            foreach (Transform c in go.m_transform.m_children.ToArray()) CollectTree(c.m_gameObject, all);
        }

        // ---- scenes ----

        // Loads a registered scene: at the end of the current frame when called from the game, at once otherwise.
        internal static void RequestLoad(string name, bool additive) {
            if (inFrame || loading) pendingLoads.Add(new KeyValuePair<string, bool>(name, additive));
            else {
                ProcessDestroys();   // as at a frame's end: the destroys asked before the load go first
                LoadNow(name, additive);
                ProcessLoads();
            }
        }

        // Loads requested while loading wait for the next call (the next frame's end).
        static void ProcessLoads() {
            var loads = pendingLoads.ToArray();
            pendingLoads.Clear();
            foreach (var load in loads) LoadNow(load.Key, load.Value);
        }

        static void LoadNow(string name, bool additive) {
            if (!scenes.TryGetValue(name, out Action build)) {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been registered.");
                return;
            }
            if (!additive) {
                foreach (GameObject go in gameObjects.ToArray()) {
                    if (!go.m_destroyed && !go.m_isAsset && ReferenceEquals(go.m_transform.m_parent, null) && !go.m_keepOnLoad) DestroyNow(go);
                }
                gameObjects.RemoveAll(g => g.m_destroyed);
                behaviours.RemoveAll(b => b.m_destroyed);
                Application.loadedLevelNameInternal = name;
            }
            loading = true;
            Suspend();
            try {
                build();
            } catch (Exception e) {
                Debug.LogException(e);
            } finally {
                try {
                    Resume();
                } finally {
                    loading = false;
                }
            }
        }
    }
}
