// Stands in for Unity Test Tools' runner window: runs one of the project's integration tests in the engine stand-in.
using System;
using UnityEngine;
using UnityTest;

/// <summary>
/// Runs an integration test (TestRegister, TestTutorial) as Unity's test runner does: on a
/// fresh engine, the Init scene with an object carrying the runner's TestComponent and the test,
/// and a TestRunner. The test itself clears the scene and loads Init again (BaseIntegrationTest.Reset).
/// The loop steps as fast as it can; the result is pass (true) or fail / time-out (false).
/// </summary>
public static class IntegrationTestRunner {

    public const string SceneName = "IntegrationTest";

    // The runner of the last run, for tests that want the failure message.
    public static TestRunner lastRunner;

    public static bool Run(string testName, float timeoutSeconds = 120f) {
        Type testType = typeof(BaseIntegrationTest).Assembly.GetType(testName);
        if (testType == null || !typeof(BaseIntegrationTest).IsAssignableFrom(testType)) {
            Debug.LogError("No integration test named " + testName);
            return false;
        }

        Engine.Reset();
        GameViewBehaviour.currentGameView = GameViewController.GameView.None;
        InitScene.Register();
        Engine.RegisterScene(SceneName, () => {
            InitScene.BuildInto();
            GameObject runnerObject = new GameObject("TestRunner");
            TestRunner runner = runnerObject.AddComponent<TestRunner>();
            GameObject testObject = new GameObject(testName);
            TestComponent test = testObject.AddComponent<TestComponent>();
            test.timeout = timeoutSeconds;
            testObject.AddComponent(testType);
            runner.test = test;
            lastRunner = runner;
        });
        Application.LoadLevel(SceneName);

        TestRunner current = lastRunner;
        Engine.RunUntil(() => current == null || current.isFinished, timeoutSeconds + 5f);
        if (current == null) {
            Debug.LogError(testName + ": the test runner was destroyed");
            return false;
        }
        if (!current.isFinished && current.test != null) {
            current.test.Fail("timed out after " + timeoutSeconds + " s");
        }
        bool passed = current.passed;
        Debug.Log(testName + (passed ? " passed" : " failed: " + current.failureMessage));
        return passed;
    }
}
