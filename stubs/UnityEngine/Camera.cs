// Stand-in for Unity's Camera: an orthographic projection (position, orthographicSize, aspect of the Screen) that draws nothing.
namespace UnityEngine {
    public sealed class Camera : Behaviour {
        // Half the height of the view in world units.
        public float orthographicSize = 5f;

        public float aspect { get { return Screen.height > 0 ? (float)Screen.width / Screen.height : 1f; } }

        // The first enabled camera on an active object tagged "MainCamera", or null.
        public static Camera main {
            get {
                foreach (object o in Engine.FindLive(typeof(Camera))) {
                    Camera c = (Camera)o;
                    if (c.enabled && c.CompareTag("MainCamera")) return c;
                }
                return null;
            }
        }

        // Viewport (0..1 across the view, z = distance in front of the camera) from world; rotation is ignored.
        public Vector3 WorldToViewportPoint(Vector3 position) {
            Vector3 c = transform.position;
            float halfH = orthographicSize, halfW = orthographicSize * aspect;
            return new Vector3((position.x - c.x) / (2f * halfW) + 0.5f, (position.y - c.y) / (2f * halfH) + 0.5f, position.z - c.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position) {
            Vector3 c = transform.position;
            float halfH = orthographicSize, halfW = orthographicSize * aspect;
            return new Vector3(c.x + (position.x - 0.5f) * 2f * halfW, c.y + (position.y - 0.5f) * 2f * halfH, c.z + position.z);
        }

        // Screen pixels (0,0 bottom left to Screen.width, Screen.height) from world.
        public Vector3 WorldToScreenPoint(Vector3 position) {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position) {
            return ViewportToWorldPoint(new Vector3(position.x / Screen.width, position.y / Screen.height, position.z));
        }

        // A ray from the camera's plane through the screen point, straight into the view (+z).
        public Ray ScreenPointToRay(Vector3 pos) {
            return new Ray(ScreenToWorldPoint(new Vector3(pos.x, pos.y, 0f)), Vector3.forward);
        }
    }
}
