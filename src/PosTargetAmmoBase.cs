using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Defence ammo aimed at a point: flies straight to `target` and, on arrival, damages every troop
/// of the target team within splashRadius (at least the troop right at the point).
/// </summary>
public class PosTargetAmmoBase : MonoBehaviour {

    public float damage;
    public float splashRadius;
    public Vector3 target;

    public float speed = 20f;
    // Troops this close to the arrival point are hit even without splash.
    public float hitRadius = 1f;
    public Target.Team targetTeam = Target.Team.Attacker;

    bool arrived;

    protected virtual void Update() {
        if (arrived) {
            return;
        }
        Vector3 toTarget = target - transform.position;
        toTarget.z = 0;
        float step = speed * Time.deltaTime;
        if (toTarget.magnitude <= step) {
            transform.position = new Vector3(target.x, target.y, transform.position.z);
            arrived = true;
            Arrive();
            Destroy(gameObject);
            return;
        }
        transform.position = transform.position + toTarget.normalized * step;
        float angle = Vector2.Angle(Vector2.right, toTarget);
        if (toTarget.y < 0) {
            angle = -angle;
        }
        transform.eulerAngles = new Vector3(0, 0, angle);
    }

    void Arrive() {
        List<Target.TargetTag> tags = targetTeam == Target.Team.Attacker
            ? new List<Target.TargetTag> { Target.TargetTag.Troop }
            : new List<Target.TargetTag>();
        foreach (var hit in Target.GetTargets(target, Mathf.Max(splashRadius, hitRadius), targetTeam, tags)) {
            hit.ApplyDamage(damage);
            OnTargetHit(hit);
        }
        OnExplode();
    }

    /// <summary>
    /// Called for each target the splash reached, after its damage.
    /// </summary>
    protected virtual void OnTargetHit(ITargetHandler hit) {
    }

    /// <summary>
    /// Called once at the arrival point.
    /// </summary>
    protected virtual void OnExplode() {
    }
}
