using UnityEngine;

/// <summary>
/// An archer tower's arrow: flies on the arc its launch velocity gives, nose along its flight, and
/// damages the first troop it reaches; it is gone after the hit or after its lifetime.
/// </summary>
public class Arrow : MonoBehaviour {

    public float damage;
    public float hitRadius = 0.5f;
    public float lifetime = 8f;

    Rigidbody2D body;
    float spawnedAt;
    bool hit;

    void Awake() {
        body = GetComponent<Rigidbody2D>();
        spawnedAt = Time.time;
    }

    void FixedUpdate() {
        if (hit) {
            return;
        }
        if (body != null && body.velocity.magnitude > 0.01f) {
            Vector2 velocity = body.velocity;
            float angle = Vector2.Angle(Vector2.right, velocity);
            if (velocity.y < 0) {
                angle = -angle;
            }
            transform.eulerAngles = new Vector3(0, 0, angle);
        }
        // A troop within reach of the tip is hit even when the colliders did not meet.
        foreach (var collider in Physics2D.OverlapCircleAll(transform.position, hitRadius, 1 << LayerMask.NameToLayer("Soldier"))) {
            if (Hit(collider.gameObject)) {
                return;
            }
        }
        if (Time.time - spawnedAt > lifetime || transform.position.y < -40) {
            Destroy(gameObject);
        }
    }

    void OnCollisionEnter2D(Collision2D collision) {
        Hit(collision.gameObject);
    }

    bool Hit(GameObject other) {
        if (hit) {
            return false;
        }
        var soldier = other.GetComponentInParent<SoldierBaseController>();
        if (soldier == null || !soldier.IsTargetable()) {
            return false;
        }
        hit = true;
        soldier.ApplyDamage(damage);
        Destroy(gameObject);
        return true;
    }
}
