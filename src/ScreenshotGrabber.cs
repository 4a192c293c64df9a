using UnityEngine;



[ExecuteInEditMode]
public class ScreenshotGrabber : MonoBehaviour
{
    // Use this for initialization
    private void Awake()
    {
        // The grabber keeps running after scene loads.
        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.S))
        {
            // Each press overwrites the same file, taken at 4 times the screen resolution.
            Application.CaptureScreenshot(Application.dataPath + "/skrenari.png", 4);
        }
    }
}
