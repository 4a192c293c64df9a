using System.IO;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

// Services and scene parts of the Init scene.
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

            // A press, a drag to the right and a release pan the view to the left; a scroll back zooms out.
            Input.mousePosition = new Vector3(600f, 300f);
            Input.SimulateMouseButton(0, true);
            Engine.Step();
            Input.mousePosition = new Vector3(700f, 300f);
            Engine.Step();
            Input.SimulateMouseButton(0, false);
            Engine.Step();
            // 100 pixels of the 720 the view's height of 32 spans.
            Assert.InRange(cam.transform.position.x - home.x, -4.5f, -4.4f);
            float size = cam.orthographicSize;
            Input.SimulateScroll(new Vector2(0f, -1f));
            Engine.RunFor(3f);
            Assert.InRange(cam.orthographicSize - size, 1.9f, 2.1f);

            string shot = Application.dataPath + "/skrenari.png";
            File.Delete(shot);
            Input.SimulateKeyDown(KeyCode.S);
            Engine.Step();
            Assert.True(File.Exists(shot));
        }
    }
}
