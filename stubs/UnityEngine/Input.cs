// Stands in for UnityEngine.Input: no keyboard or mouse; fixed plain values, and key presses, mouse buttons, a pointer
// position and a scroll that the host or a test may simulate.
using System.Collections.Generic;

namespace UnityEngine {
    public static class Input {
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static int keysFrame = -1;
        static readonly bool[] buttonsHeld = new bool[3];
        static readonly int[] buttonsFrame = { -1, -1, -1 };
        static Vector2 scroll;
        static int scrollFrame = -1;

        // Where the pointer is on the screen: zero unless the host or a test moves it.
        public static Vector3 mousePosition { get; set; }
        // The scroll simulated for this frame, else zero.
        public static Vector2 mouseScrollDelta { get { return Time.frameCount == scrollFrame ? scroll : Vector2.zero; } }

        // True in the frame after SimulateKeyDown(key) was called (one frame only).
        public static bool GetKeyDown(KeyCode key) {
            return keysDown.Contains(key) && Time.frameCount == keysFrame;
        }

        // Test hook: makes GetKeyDown(key) true during the next frame.
        public static void SimulateKeyDown(KeyCode key) {
            if (Time.frameCount + 1 != keysFrame) keysDown.Clear();
            keysDown.Add(key);
            keysFrame = Time.frameCount + 1;
        }

        // Host and test hook: presses (or releases) a mouse button; GetMouseButtonDown (or Up) is true during the next frame.
        public static void SimulateMouseButton(int button, bool down) {
            buttonsHeld[button] = down;
            buttonsFrame[button] = Time.frameCount + 1;
        }

        // Host and test hook: mouseScrollDelta is delta during the next frame.
        public static void SimulateScroll(Vector2 delta) {
            scroll = delta;
            scrollFrame = Time.frameCount + 1;
        }

        public static bool GetMouseButton(int button) { return buttonsHeld[button]; }
        public static bool GetMouseButtonDown(int button) { return buttonsHeld[button] && Time.frameCount == buttonsFrame[button]; }
        public static bool GetMouseButtonUp(int button) { return !buttonsHeld[button] && Time.frameCount == buttonsFrame[button]; }
    }
}
