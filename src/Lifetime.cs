using UnityEngine;

/// <summary>
/// Destroys its object `lifetime` seconds after it appeared.
/// </summary>
public class Lifetime : MonoBehaviour {

    public float lifetime = 1f;

    float startedAt;

    void Awake() {
        startedAt = Time.time;
    }

    void Update() {
        if (Time.time - startedAt >= lifetime) {
            Destroy(gameObject);
        }
    }
}
