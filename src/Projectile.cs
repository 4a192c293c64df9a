using UnityEngine;

/// <summary>
/// Launched ammo (stones, fire balls, para troops): counts as an attacking Projectile target while
/// it flies, turns its nose along its flight, and damages what it hits by the impulse of the hit
/// (its mass, set from the ammo configuration at launch, times the impact speed).
/// </summary>
public class Projectile : GameViewBehaviour, ITargetHandler {

    public AerialLauncher.AmmoType type;

    // Turns the transform to face the velocity every physics step.
    public bool rotate = true;

    // Damage per unit of impulse (mass * relative speed) on impact.
    public float damagePerImpulse = 1f;
    public float minImpactSpeed = 2f;

    // Seconds the projectile stays after its first hit, and at most in all.
    public float lifetimeAfterImpact = 3f;
    public float maxLifetime = 30f;

    protected Rigidbody2D body;
    protected bool hasHit;
    private float spawnedAt;
    private float hitAt;

    protected override void Awake() {
        base.Awake();
        body = GetComponent<Rigidbody2D>();
        spawnedAt = Time.time;
        Target.TargetCreated(this);
    }

    protected override void OnDestroy() {
        base.OnDestroy();
        Target.TargetDestroyed(this);
    }

    public void FixedUpdate() {
        if (!rotate || body == null) {
            return;
        }
        Vector2 velocity = body.velocity;
        if (velocity.magnitude < 0.01f) {
            return;
        }
        float angle = Vector2.Angle(Vector2.right, velocity);
        if (velocity.y < 0) {
            angle = -angle;
        }
        transform.eulerAngles = new Vector3(0, 0, angle);
    }

    protected virtual void Update() {
        // Spent or lost projectiles leave, so the attack can tell when nothing is in the air.
        if (transform.position.y < -40
            || Time.time - spawnedAt > maxLifetime
            || (hasHit && Time.time - hitAt > lifetimeAfterImpact)) {
            Destroy(gameObject);
        }
    }

    protected virtual void OnCollisionEnter2D(Collision2D collision) {
        if (collision.gameObject.layer == LayerMask.NameToLayer("Soldier") || collision.gameObject.layer == LayerMask.NameToLayer("SoldierFeet")) {
            return;
        }
        float speed = collision.relativeVelocity.magnitude;
        if (speed < minImpactSpeed) {
            return;
        }
        float mass = body != null ? body.mass : 1f;
        DamageTarget(collision.gameObject, mass * speed * damagePerImpulse);
        if (!hasHit) {
            hasHit = true;
            hitAt = Time.time;
        }
        if (body != null) {
            // The hit takes most of the projectile's energy.
            body.velocity = body.velocity * 0.3f;
        }
    }

    /// <summary>
    /// Damages the DestroyablePiece that owns the hit object; a floor's damage goes to its room.
    /// </summary>
    public static void DamageTarget(GameObject hit, float damage) {
        DestroyablePiece piece = hit.GetComponentInParent<DestroyablePiece>();
        if (piece is FloorPiece) {
            piece = piece.gameObject.GetComponentInParent<BuildingPiece>();
        }
        if (piece == null || piece.GetTeam() != Target.Team.Defender) {
            return;
        }
        damage = AttackTutorial.LimitDamage(piece, damage);
        if (damage > 0) {
            piece.HitDamage(damage, true);
        }
    }

    public Target.Team GetTeam() {
        return Target.Team.Attacker;
    }

    public bool IsTargetable() {
        return this != null;
    }

    public bool HasAllTargetingTags(params Target.TargetTag[] tags) {
        foreach (var tag in tags) {
            if (tag != Target.TargetTag.Projectile) {
                return false;
            }
        }
        return true;
    }

    public bool HasAnyTargetingTag(params Target.TargetTag[] tags) {
        foreach (var tag in tags) {
            if (tag == Target.TargetTag.Projectile) {
                return true;
            }
        }
        return false;
    }

    public GameObject GetGameObject() {
        if (this == null) {
            return null;
        }
        return gameObject;
    }

    public void ApplyDamage(float amount) {
    }

    public Rect GetAttackableRect() {
        var position = transform.position;
        return new Rect(position.x, position.y, 0, 0);
    }
}
