using UnityEngine;

/// <summary>
/// An ice ball: splash damage, and every troop or defence it hits is frozen for a moment.
/// </summary>
public class IceBall : PosTargetAmmoBase {

    public float freezeTime = 1.5f;

    protected override void OnTargetHit(ITargetHandler hit) {
        var hitObject = hit.GetGameObject();
        if (hitObject == null) {
            return;
        }
        var soldier = hitObject.GetComponent<SoldierBaseController>();
        if (soldier != null) {
            soldier.Freeze(freezeTime);
        }
        var defence = hitObject.GetComponent<ShootingDefense>();
        if (defence != null) {
            defence.Freeze(freezeTime);
        }
    }
}
