/*
 * Replaces the base launch with a FireBall projectile that takes damage and splash radius from the
 * inherited configuration and flies to the target's position at the moment of firing, then
 * triggers the launcher's Fired animation.
 */
using UnityEngine;

public class HarpoonDef : ShootingDefense
{
    public GameObject ammo;

    public override void FireAtTarget(ITargetHandler target)
    {
        if (target == null || target.GetGameObject() == null)
        {
            return;
        }
        GameObject newAmmo = Instantiate(ammo) as GameObject;
        FireBall fireBall = newAmmo.GetComponent<FireBall>();
        fireBall.damage = damage;
        fireBall.splashRadius = splashRadius;
        fireBall.target = target.GetGameObject().transform.position;
        newAmmo.transform.position = launchTransform.position;
        target = null;
        if(launcherToAim)
        {
            Animator animator = launcherToAim.GetComponentInChildren<Animator>();
            if (animator != null)
            {
                animator.SetTrigger("Fired");
            }
        }
    }
}
