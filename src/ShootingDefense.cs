/*
 * Base behaviour for defensive buildings that shoot at attacking troops. Its stats are loaded from
 * DefensiveConfigurations for the building level on Awake and again after each upgrade. Every half
 * second Update picks the nearest troop between minRange and maxRange and publishes its position
 * in worldAimTarget, which TurretAnimator reads. Once reloadTime has passed, it triggers the fire
 * animation and, after attackDelay, calls the virtual FireAtTarget that subclasses override.
 * Freeze halts all of this for a while, and destruction pushes nearby bodies and spawns an effect.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// This defensive game component shoots at visible target.
/// Subclass this class for actual defensive component.
/// </summary>
public class ShootingDefense : BuildingFeature
{
    public enum FireMode
    {
        ParticleSystem,
        Projectile
    }

	[HideInInspector]
	public float reloadTime;
	[HideInInspector]
	public float maxRange;
	[HideInInspector]
	public float minRange;
	[HideInInspector]
	public float damage;
	[HideInInspector]
	public float splashRadius;
	[HideInInspector]
	public bool supportInDirect;
	[HideInInspector]
	public bool supportDirect;
	[HideInInspector]
	public float explosiveForce;

    public Transform launchTransform;
    public GameObject launcherToAim;
    public List<Target.TargetTag> preferredTarget = new List<Target.TargetTag>

    ();

	private ITargetHandler target;
	private const float explosionRange = 10f;
	private bool frozen = false;
	private float frozenAt;
	private float freezeDuration = 1f;

    public FireMode fireMode;

    public GameObject projectilePrefab;
    public ParticleSystem projectileParticle;

    /// <summary>
    /// Null while there is no target; each scan sets it to the target's position at that moment,
    /// and it does not track the target between scans.
    /// </summary>
    public Vector3? worldAimTarget;

    public Animator modelAnimator;

    public bool requireLineOfSight;

    /// <summary>
    /// Seconds between the fire animation trigger and the actual shot.
    /// </summary>
    public float attackDelay;

    private float sinceLastFire = Mathf.Infinity;
    private float runSince = 0;

    void Awake()
    {
        base.Awake();
        int currentLevel = GetBuilding().buildingLevel;
        DefensiveConfigurations.SetConfigs(this, currentLevel);
    }

    public override void OnUpgradeFinished()
    {
        base.OnUpgradeFinished();
        int currentLevel = GetBuilding().buildingLevel;
		DefensiveConfigurations.SetConfigs(this, currentLevel);
    }

    void Update()
    {
		// While frozen the method returns before sinceLastFire grows, so the reload timer also
		// pauses; Freeze(2) at time 10 ends in the first frame after time 12.
		if (frozen)
		{
			if (Time.time - frozenAt > freezeDuration)
				frozen = false;
			return;
		}

        if (isBuilt && !isUpgrading)
        {
			runSince += Time.deltaTime;
			if (runSince > 0.5f)
			{
				runSince = 0;
				target = null;

				// With supportDirect false no target is ever found and the defense never fires.
				if(supportDirect)
					FindFireTarget();
			}
            if (target != null)
            {
                FireAtTarget();
            }
        }
        sinceLastFire += Time.deltaTime;
    }

    void FindFireTarget()
    {
		// Starting at maxRange keeps anything beyond it out, and minRange is exclusive as well.
		var closestDistance = maxRange;
        worldAimTarget = null;
        Vector3 myPos = this.transform.position;
		float searchRange = maxRange;
		float distance;

		var potentialTargets = Target.GetTargetsWithAllTags (myPos, searchRange, Target.Team.Attacker, new List<Target.TargetTag>
		                                            {
	                                               	Target.TargetTag.Troop
		                                             });
		foreach (var soldier in potentialTargets)
        {
			distance = Vector3.Distance(launchTransform.position, soldier.GetGameObject().transform.position);
			if (distance < closestDistance && distance > minRange)
            {
                target = soldier;
                closestDistance = distance;
            }
        }

        if (target != null)
        {
            worldAimTarget = target.GetGameObject().transform.position;
        }
        else
        {
            worldAimTarget = null;
        }
    }

    void FireAtTarget()
    {
        if (sinceLastFire < reloadTime)
        {
            return;
        }

        if (modelAnimator != null)
        {
            modelAnimator.SetTrigger("fire");
        }

        sinceLastFire = 0;

        // The lambda reads the target field when the delay ends, not now, so it may shoot a
        // different target or null, which the overload ignores.
        DelayThenDo(attackDelay, () => { FireAtTarget(target); });
    }

	public virtual void FireAtTarget(ITargetHandler target)
	{
		if (target == null || target.GetGameObject() == null)
		{
			return;
		}
		if (fireMode == FireMode.Projectile)
		{
			GameObject newAmmo = Instantiate(projectilePrefab) as GameObject;
			PosTargetAmmoBase posTargetAmmoBase = newAmmo.GetComponent<PosTargetAmmoBase>();
			posTargetAmmoBase.damage = damage;
			posTargetAmmoBase.splashRadius = splashRadius;
			// Aims at the target's current position, so the projectile does not follow the target.
			posTargetAmmoBase.target = target.GetGameObject().transform.position;
			newAmmo.transform.position = launchTransform.position;
			target = null;
			if (launcherToAim)
			{
				Animator animator = launcherToAim.GetComponentInChildren<Animator>();
				if (animator != null)
				{
					animator.SetTrigger("Fired");
				}
			}
		}
		else if (fireMode == FireMode.ParticleSystem)
		{
			var dist = Vector3.Distance(launchTransform.position, target.GetGameObject().transform.position);
			// Lifetime equals travel time so the particle dies on arrival, and damage lands after
			// the same delay: 12 units at speed 24 gives 0.5 seconds.
			projectileParticle.startLifetime = dist / projectileParticle.startSpeed;
			projectileParticle.Emit(1);

			DelayThenDo(dist / projectileParticle.startSpeed, () =>
			{
				target.ApplyDamage(damage);
			});
		}
	}

    public override void StartConstruction()
    {
    }

    public override void AfterConstructed()
    {
    }

    public override bool OnClick()
    {
        return false;
    }

	public override void OnSelect ()
	{
		// Tells every IDefenseSelectHandler in the scene which defense was picked.
		GameViewBehaviour.BroadcastToAllGameObjectsWithInterface<IDefenseSelectHandler> ( (x, y) => { x.OnDefenseSelected (this);} );
	}

	public override void OnDeselect ()
	{
		GameViewBehaviour.BroadcastToAllGameObjectsWithInterface<IDefenseSelectHandler> ( (x, y) => { x.OnDefenseDeselected ();} );
	}

    protected void OnDestroy()
    {
		base.OnDestroy();

		// The blast pushes every Pieces, Rooms or Soldier collider with a body within 10 units,
		// except the tower itself.
		var mask = 1 << LayerMask.NameToLayer("Pieces") | 1 << LayerMask.NameToLayer("Rooms") | 1 << LayerMask.NameToLayer("Soldier");
		var aoeHits = Physics2D.OverlapCircleAll(transform.position, explosionRange, mask);

		foreach ( var collider in aoeHits)
		{
			// Colliders without a Rigidbody2D are skipped, since there is nothing to push.
			if ( collider.gameObject != this.gameObject && collider.attachedRigidbody != null)
			{
				var rigidbody = collider.attachedRigidbody;
				var direction = rigidbody.transform.position - transform.position;
				var proportionalForce = Vector2.Distance(rigidbody.transform.position, transform.position) / explosionRange;
				rigidbody.AddForceAtPosition((direction.normalized * explosiveForce * proportionalForce), transform.position);
			}
		}

		// Then asks every ISpawnEffectHandler, such as EffectManager, for a DefensiveRoomDestroy
		// effect at the tower's position.
		GameViewBehaviour.BroadcastToAllGameObjectsWithInterface<ISpawnEffectHandler> ((x, y) => 
		                                                                               x.SpawnEffect(
			EffectManager.EffectType.DefensiveRoomDestroy,
			transform.position));
    }

	/// <summary>
	/// Each call restarts the freeze window from now, for the given number of seconds.
	/// </summary>
	public void Freeze(float time)
	{
		this.frozen = true;
		frozenAt = Time.time;
		freezeDuration = time;
		Debug.Log ("HRRH!");
	}
}
