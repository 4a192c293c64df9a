/*
 * Fireball defense. It spawns ammo at the launch point, passes damage, splash radius and the
 * target's current position to the FireBall, and fires the launcher's optional Fired trigger.
 */
using UnityEngine;

public class FireDef : ShootingDefense
{
	public GameObject ammo;

	public override void FireAtTarget(ITargetHandler target)
	{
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
