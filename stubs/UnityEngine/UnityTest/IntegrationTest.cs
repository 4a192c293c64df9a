// Stand-in for Unity Test Tools' IntegrationTest (UnityTest): Pass and a failed Assert set the result on the running TestComponent.
namespace UnityTest {
    public static class IntegrationTest {
        public static void Pass(UnityEngine.GameObject go) {
            TestComponent test = TestComponent.For(go);
            if (test != null) test.Pass();
            else UnityEngine.Debug.LogWarning("IntegrationTest.Pass: no test component");
        }

        public static void Assert(bool condition) {
            Assert(condition, "Assertion failed");
        }

        public static void Assert(bool condition, string message) {
            if (condition) return;
            TestComponent test = TestComponent.For(null);
            if (test != null) test.Fail(message);
            else UnityEngine.Debug.LogError("IntegrationTest.Assert failed outside a test: " + message);
        }
    }
}
