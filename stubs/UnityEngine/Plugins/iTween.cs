// Stand-in for the iTween animation plug-in: RotateTo turns the target to the given Euler angles, evenly over the given time.
using UnityEngine;

public class iTween : MonoBehaviour {
    private Vector3 fromAngles;
    private Vector3 toAngles;
    private float duration;
    private float elapsed;
    private bool running;

    public static void RotateTo(GameObject target, Vector3 rotation, float time) {
        if (target == null) return;
        if (time <= 0f) {
            target.transform.eulerAngles = rotation;
            return;
        }
        // One tween per object: a new RotateTo replaces the running one.
        iTween tween = target.GetComponent<iTween>();
        if (tween == null) tween = target.AddComponent<iTween>();
        tween.fromAngles = target.transform.eulerAngles;
        tween.toAngles = rotation;
        tween.duration = time;
        tween.elapsed = 0f;
        tween.running = true;
    }

    void Update() {
        if (!running) return;
        elapsed += Time.deltaTime;
        float t = Mathf.Clamp(elapsed / duration, 0f, 1f);
        // Each axis takes the short way round.
        transform.eulerAngles = new Vector3(
            fromAngles.x + ShortDelta(fromAngles.x, toAngles.x) * t,
            fromAngles.y + ShortDelta(fromAngles.y, toAngles.y) * t,
            fromAngles.z + ShortDelta(fromAngles.z, toAngles.z) * t);
        if (t >= 1f) running = false;
    }

    private static float ShortDelta(float from, float to) {
        float d = (to - from) % 360f;
        if (d > 180f) d -= 360f;
        if (d < -180f) d += 360f;
        return d;
    }
}
