// Stands in for the Unity player: starts the game (the Init scene) and runs its frame loop, or runs one integration test.
using System;
using UnityEngine;

/// <summary>
/// <c>dotnet run --project host [-- options]</c>; see HostSettings.Usage.
/// </summary>
public static class Program {

    public static int Main(string[] args) {
        HostSettings settings;
        try {
            settings = HostSettings.Parse(args);
        } catch (Exception e) {
            Console.Error.WriteLine(e.Message);
            Console.Error.Write(HostSettings.Usage);
            return 2;
        }
        if (settings.help) {
            Console.Write(HostSettings.Usage);
            return 0;
        }
        settings.Apply();

        if (!string.IsNullOrEmpty(settings.test)) {
            bool passed = IntegrationTestRunner.Run(settings.test, settings.testTimeout);
            Console.WriteLine(settings.test + (passed ? ": PASSED" : ": FAILED"));
            return passed ? 0 : 1;
        }

        Debug.Log("Starting: networking " + (settings.networking ? "on, server " + settings.serverUrl : "off")
                  + (settings.editor ? ", editor mode" : "") + (settings.fakeBattleLogs ? ", fake battle logs" : ""));
        InitScene.Load();
        float seconds = settings.seconds;
        Engine.RunRealTime(() => seconds > 0f && Time.time >= seconds);
        Debug.Log(Engine.quitRequested ? "Application.Quit: stopped." : "Stopped after " + seconds + " s.");
        return 0;
    }
}
