/*
 * Fires an IceBall projectile carrying the inherited damage and splash radius toward the position
 * the target holds at the moment of firing, then triggers the launcher's Fired animation.
 */
using UnityEngine;

public class IceDef : ShootingDefense
{
	public GameObject ammo;

	public override void FireAtTarget(ITargetHandler target)
	{
		GameObject newAmmo = Instantiate(ammo) as GameObject;
		IceBall iceBall = newAmmo.GetComponent<IceBall>();
		iceBall.damage = damage;
		iceBall.splashRadius = splashRadius;
		iceBall.target = target.GetGameObject().transform.position;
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
