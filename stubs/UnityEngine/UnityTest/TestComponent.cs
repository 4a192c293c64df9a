// Stand-in for Unity Test Tools' TestComponent (UnityTest): marks an object as an integration test and holds its result.
using UnityEngine;

namespace UnityTest {
    public class TestComponent : MonoBehaviour {
        public enum State { NotStarted, Running, Passed, Failed }

        // Game seconds the test may run before its runner fails it.
        public float timeout = 5f;
        public State state = State.NotStarted;
        // Why the test failed (the first failure), or null.
        public string message;
        public float startTime;

        private static TestComponent latest;

        void Awake() {
            latest = this;
        }

        public bool isFinished { get { return state == State.Passed || state == State.Failed; } }

        public void Begin() {
            if (state != State.NotStarted) return;
            state = State.Running;
            startTime = Time.time;
            latest = this;
        }

        // A test that already failed stays failed.
        public void Pass() {
            if (isFinished) return;
            state = State.Passed;
            Debug.Log("Test passed: " + name);
        }

        public void Fail(string reason) {
            if (state == State.Failed) return;
            state = State.Failed;
            message = reason;
            Debug.LogError("Test failed: " + name + ": " + reason);
        }

        // The test an object belongs to (the object or a parent carries it), else the latest test.
        internal static TestComponent For(GameObject go) {
            TestComponent test = go != null ? go.GetComponentInParent<TestComponent>() : null;
            if (test == null && latest != null) test = latest;
            if (test == null) test = FindObjectOfType<TestComponent>();
            return test;
        }
    }
}
