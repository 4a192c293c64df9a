// Stand-in for Unity Test Tools' TestRunner (UnityTest): starts one TestComponent, fails it on timeout and exposes the result.
using UnityEngine;

namespace UnityTest {
    public class TestRunner : MonoBehaviour {
        // The test to run; when unset, the one on this object, else any in the scene.
        public TestComponent test;

        public bool isFinished { get { return test != null && test.isFinished; } }
        public bool passed { get { return test != null && test.state == TestComponent.State.Passed; } }
        public string failureMessage { get { return test != null ? test.message : "no test"; } }

        void Start() {
            if (test == null) test = GetComponent<TestComponent>();
            if (test == null) test = FindObjectOfType<TestComponent>();
            if (test != null) test.Begin();
            else Debug.LogError("TestRunner: no TestComponent to run");
        }

        void Update() {
            if (test == null || test.state != TestComponent.State.Running) return;
            if (Time.time - test.startTime > test.timeout) {
                test.Fail("timed out after " + test.timeout + " s");
            }
        }
    }
}
