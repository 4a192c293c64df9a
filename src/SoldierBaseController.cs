using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base of the attacking troops: an Attacker target tagged Troop while it lives, configured from
/// the troop configuration of its type and level, attacking defenders in range on a cooldown, and
/// killed once the force it took passes its own.
/// </summary>
public class SoldierBaseController : GameViewBehaviour, ITargetHandler {

    public AerialLauncher.AmmoType type;

    // The defender this troop is after.
    public ITargetHandler enemy;

    public List<Target.TargetTag> preferredTarget = new List<Target.TargetTag>();
    public List<Target.TargetTag> targetTags = new List<Target.TargetTag>();
    public bool ignoreWalls;

    public float visionRange = 100f;
    public float movementSpeed = 5f;
    public float attackRange = 3f;
    // Seconds between two attacks.
    public float attackTime = 1f;
    public float attackCooldown;
    public float damage = 1f;

    public float force = 10f;
    public float forceTaken;
    public float minForceToCount = 1f;

    bool dead;
    float frozenUntil;
    // Subclasses that override Attack drive their attacks themselves; the others attack from Update.
    bool autoAttack;
    // Subclasses with their own Update or FixedUpdate move themselves; plain troops walk.
    bool walks;

    protected override void Awake() {
        base.Awake();
        ApplyConfiguration();
        var flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;
        autoAttack = GetType().GetMethod("Attack", flags).DeclaringType == typeof(SoldierBaseController);
        walks = GetType().GetMethod("Update", flags).DeclaringType == typeof(SoldierBaseController)
            && GetType().GetMethod("FixedUpdate", flags).DeclaringType == typeof(SoldierBaseController);
        Target.TargetCreated(this);
    }

    protected override void OnDestroy() {
        base.OnDestroy();
        Target.TargetDestroyed(this);
    }

    void ApplyConfiguration() {
        int level = UpgradeManager.GetSingleton() != null ? UpgradeManager.GetSingleton().GetTroopLevel(type) : 1;
        Configurations.TroopConfiguration config;
        try {
            config = Configurations.GetSingleton().GetTroopConfigurations(type, level);
        } catch (KeyNotFoundException) {
            // A type or level without configuration keeps the prefab's values.
            return;
        } catch (System.ArgumentOutOfRangeException) {
            return;
        }
        force = config.hitpoints;
        damage = config.damage;
        attackTime = config.attackSpeed;
        movementSpeed = config.movementSpeed;
        attackRange = config.attackRange;
        ignoreWalls = config.ignoreWalls;
        preferredTarget = new List<Target.TargetTag>(config.preferredTargetsArray);
        targetTags = new List<Target.TargetTag>(config.targetTagsArray);
    }

    protected virtual void Start() {
    }

    protected virtual void Update() {
        if (dead) {
            return;
        }
        attackCooldown = Mathf.Max(0, attackCooldown - Time.deltaTime);

        if (forceTaken > force || transform.position.y < -40) {
            Die();
            return;
        }

        if (Time.time < frozenUntil) {
            // A frozen troop neither moves nor attacks.
            var body = GetComponent<Rigidbody2D>();
            if (body != null) {
                body.velocity = Vector2.zero;
            }
            attackCooldown = Mathf.Max(attackCooldown, frozenUntil - Time.time);
            return;
        }

        if (autoAttack) {
            var target = GetAttackTarget();
            if (target != null) {
                Attack(target);
            }
        }
    }

    protected virtual void FixedUpdate() {
        if (walks && !dead && Time.time >= frozenUntil) {
            Walk(GetAttackTarget());
        }
    }

    /// <summary>
    /// A troop on foot (a subclass that moves itself does not) stands on what is under it and
    /// walks along the ground to its defender.
    /// </summary>
    void Walk(ITargetHandler attackTarget) {
        var body = GetComponent<Rigidbody2D>();
        if (body == null) {
            return;
        }
        if (enemy == null || !enemy.IsTargetable() || enemy.GetGameObject() == null) {
            enemy = Target.GetClosestTarget(transform.position, visionRange, Target.Team.Defender, preferredTarget);
            if (enemy == null) {
                enemy = Target.GetClosestTarget(transform.position, visionRange, Target.Team.Defender, new List<Target.TargetTag> { Target.TargetTag.Room });
            }
        }
        Vector2 velocity = body.velocity;
        // Cast from the troop's top down past its feet; standing on something stops the fall.
        var box = GetComponent<Collider2D>();
        float halfHeight = box != null ? box.bounds.extents.y : 0.5f;
        int groundMask = 1 << LayerMask.NameToLayer("Ground") | 1 << LayerMask.NameToLayer("Rooms") | 1 << LayerMask.NameToLayer("Pieces");
        var below = Physics2D.Raycast(transform.position + new Vector3(0, halfHeight, 0), -Vector2.up, halfHeight * 2 + 0.1f, groundMask);
        if (velocity.y <= 0 && below.collider != null) {
            velocity.y = 0;
            var position = transform.position;
            position.y = Mathf.Max(position.y, below.point.y + halfHeight);
            transform.position = position;
        }
        velocity.x = 0;
        if (attackTarget == null && enemy != null) {
            float dx = enemy.GetGameObject().transform.position.x - transform.position.x;
            velocity.x = Mathf.Sign(dx) * movementSpeed;
        }
        body.velocity = velocity;
    }

    /// <summary>
    /// The defender to attack now: none while the current one is destroyed (the mover drops it and
    /// looks for the next), the current one when it is in attack range, else the closest
    /// preferred (or, without preferences, any) defender in attack range.
    /// </summary>
    public ITargetHandler GetAttackTarget() {
        if (enemy != null && enemy.GetGameObject() == null) {
            return null;
        }
        if (enemy != null && enemy.IsTargetable() && InAttackRange(enemy)) {
            return enemy;
        }
        // Rooms are measured to their edge, so look a little wider than the range itself.
        float searchRange = Mathf.Min(attackRange + 4f, visionRange);
        ITargetHandler closest = null;
        float closestDistance = float.PositiveInfinity;
        foreach (var tags in new List<List<Target.TargetTag>> { preferredTarget,
                ignoreWalls ? new List<Target.TargetTag> { Target.TargetTag.Room } : new List<Target.TargetTag>() }) {
            foreach (var candidate in Target.GetTargets(transform.position, searchRange, Target.Team.Defender, tags)) {
                float distance = DistanceTo(candidate);
                if (distance <= attackRange && distance < closestDistance) {
                    closest = candidate;
                    closestDistance = distance;
                }
            }
            if (closest != null) {
                break;
            }
        }
        return closest;
    }

    bool InAttackRange(ITargetHandler target) {
        return DistanceTo(target) <= attackRange;
    }

    /// <summary>
    /// Distance to the target's collider box (0 inside it), or to its position without one.
    /// </summary>
    float DistanceTo(ITargetHandler target) {
        var targetObject = target.GetGameObject();
        Vector3 position = transform.position;
        var collider = targetObject.GetComponent<Collider2D>();
        if (collider == null) {
            return Vector3.Distance(position, targetObject.transform.position);
        }
        Bounds bounds = collider.bounds;
        float dx = Mathf.Max(0, Mathf.Max(bounds.min.x - position.x, position.x - bounds.max.x));
        float dy = Mathf.Max(0, Mathf.Max(bounds.min.y - position.y, position.y - bounds.max.y));
        return Mathf.Sqrt(dx * dx + dy * dy);
    }

    protected virtual bool Attack(ITargetHandler target) {
        if (attackCooldown > 0 || target == null || target.GetGameObject() == null) {
            return false;
        }
        target.ApplyDamage(damage);
        attackCooldown = attackTime;
        return true;
    }

    public void Freeze(float seconds) {
        frozenUntil = Mathf.Max(frozenUntil, Time.time + seconds);
        attackCooldown = Mathf.Max(attackCooldown, seconds);
    }

    void Die() {
        dead = true;
        var position = transform.position;
        GameViewBehaviour.BroadcastToAllGameObjectsWithInterface<ISpawnEffectHandler>((x, y) => x.SpawnEffect(EffectManager.EffectType.SoldierDeath, position, 1f, 0f));
        Destroy(gameObject);
    }

    public Target.Team GetTeam() {
        return Target.Team.Attacker;
    }

    public bool IsTargetable() {
        return !dead && this != null;
    }

    bool HasTag(Target.TargetTag tag) {
        return tag == Target.TargetTag.Troop || targetTags.Contains(tag);
    }

    public bool HasAllTargetingTags(params Target.TargetTag[] tags) {
        foreach (var tag in tags) {
            if (!HasTag(tag)) {
                return false;
            }
        }
        return true;
    }

    public bool HasAnyTargetingTag(params Target.TargetTag[] tags) {
        foreach (var tag in tags) {
            if (HasTag(tag)) {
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
        forceTaken += amount;
    }

    public Rect GetAttackableRect() {
        var position = transform.position;
        return new Rect(position.x - 0.5f, position.y - 0.5f, 1f, 1f);
    }
}
