using System.IO;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

// Job 19: services and scene parts of the Init scene.
public class SceneTests {
    [Fact]
    public void ServicesStartOnceSoundsPlayCameraMovesAndScreenshotKeyWrites() {
        int activations = FB.activateAppCalls;
        using (new GameFixture(networking: false)) {
            GameFixture.WaitForView(GameViewController.GameView.Main);
            Engine.RunFor(2f);
            // Each start activates the app; the SDKs themselves are initialised once in the process.
            Assert.Equal(activations + 1, FB.activateAppCalls);
            Assert.True(FB.IsInitialized && Advertisement.isInitialized);
            Assert.Equal(1, FB.initCalls);
            Assert.Equal(1, Advertisement.initializeCalls);

            GameViewBehaviour.PlayWorldSoundEvent("stone.launch", Vector3.zero, 1f);
            Assert.Equal("launch_stone", GameFixture.Find<WorldSoundPlayer>().audioSource.lastPlayedClip.name);

            Camera cam = Camera.main;
            Vector3 home = cam.transform.position;
            GameViewBehaviour.BroadcastToAllGameObjectsWithInterface<IPanCameraToTargetHandler>((x, y) => {
                x.OnMoveCameraToTarget(home + new Vector3(10f, 5f, 0f));
                x.OnZoomCameraBy(3f);
            });
            Engine.RunFor(3f);
            Assert.InRange(cam.transform.position.x - home.x, 9.5f, 10.5f);
            Assert.InRange(cam.orthographicSize, 2.9f, 3.1f);
            GameViewBehaviour.BroadcastToAllGameObjectsWithInterface<IPanCameraToTargetHandler>((x, y) => x.OnResetCameraPan());
            Engine.RunFor(3f);
            Assert.InRange(cam.transform.position.x - home.x, -0.5f, 0.5f);

            string shot = Application.dataPath + "/skrenari.png";
            File.Delete(shot);
            Input.SimulateKeyDown(KeyCode.S);
            Engine.Step();
            Assert.True(File.Exists(shot));
        }
    }
}
