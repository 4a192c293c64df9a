// Stands in for UnityEngine.Input: no keyboard or mouse; fixed plain values, a key press and a pointer position a test may simulate.
using System.Collections.Generic;

namespace UnityEngine {
    public static class Input {
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static int keysFrame = -1;

        // Where the pointer is on the screen: zero unless the host or a test moves it.
        public static Vector3 mousePosition { get; set; }
        public static Vector2 mouseScrollDelta { get { return Vector2.zero; } }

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

        public static bool GetMouseButton(int button) { return false; }
        public static bool GetMouseButtonDown(int button) { return false; }
        public static bool GetMouseButtonUp(int button) { return false; }
    }
}
