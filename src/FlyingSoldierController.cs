/*
 * Controls a flying soldier that hovers near defender targets, keeps its distance from other
 * fliers and attacks from range. FixedUpdate picks an enemy; then either Move sets a goal near
 * that enemy or Stop holds position. Both pass the goal through FindFreeSpot, which reads the
 * static allFliers list that Awake and OnDestroy maintain. Attack schedules a projectile or vomit
 * stream and, when it arrives, applies damage and may also burn or freeze nearby pieces.
 * OnAttackEnded freezes the flier in place.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FlyingSoldierController : SoldierBaseController, IAttackHandler {
	public enum AttackType {
		DirectDamage,
		Ignite,
		Freeze
	}

	public enum ParticleMode {
		Projectile,
		Vomit
	}

	Rigidbody2D rb;
	public Animator modelAnimator;
	public Transform modelTransform;

	Vector2 lookDirectionTarget;
	Vector2 moveTarget;

	public float minDistanceToOtherFliers = 3;

	public ParticleSystem projectile;
	public float attackDelay;
	public string attackSoundKey;
	public string hitSoundKey;

	/// <summary>
	/// Random depth offset for each flier's look target, so fliers do not all face the same way.
	/// </summary>
	float zLookOffset;
	bool attackEnded;

	public AttackType attackType;

	public float damageRadius;
	public ParticleMode particleMode;

	Vector2? vomitTarget;


	static List<FlyingSoldierController> allFliers = new List<FlyingSoldierController>();

	protected override void Awake () {
		base.Awake ();

		rb = GetComponent<Rigidbody2D>();

		if (allFliers == null) {
			allFliers = new List<FlyingSoldierController> ();
		}
		allFliers.Add (this);

		zLookOffset = UnityEngine.Random.Range(-2f, 2f);
	}

	protected override void OnDestroy () {
		base.OnDestroy ();
		allFliers.Remove (this);
	}
	
	void FixedUpdate () {
		// Once the attack has ended, velocity is zeroed on every physics step, so the flier hangs
		// in place.
		if (attackEnded) {
			rb.velocity = Vector2.zero;
			return;
		}

		// Don't let them go too low
		moveTarget.y = Mathf.Max (moveTarget.y, 10);

		// Always target a defense
		if (enemy == null || !enemy.IsTargetable()) {
			// Preferred tags are tried first, then any room when walls are ignored, otherwise an
			// empty tag list.
			enemy = Target.GetClosestTarget (transform.position, visionRange, Target.Team.Defender, preferredTarget);
			if (enemy == null) {
				if (ignoreWalls) {
					enemy = Target.GetClosestTarget (transform.position, visionRange, Target.Team.Defender, new List<Target.TargetTag> { Target.TargetTag.Room });
				} else {
					enemy = Target.GetClosestTarget (transform.position, visionRange, Target.Team.Defender, new List<Target.TargetTag> ());
				}
			}
		}

		if (enemy == null) {
			Stop ();
			modelAnimator.SetBool ("moving", false);
		} else {
			modelAnimator.SetBool ("moving", false);

			var attackTarget = GetAttackTarget ();
			if (attackTarget == null) {
				Move ();
				modelAnimator.SetBool ("moving", true);

				lookDirectionTarget = moveTarget;
			} else {
				Stop ();

				if (Attack (attackTarget)) {
					modelAnimator.SetTrigger ("attack");
				}

				lookDirectionTarget = new Vector2(enemy.GetGameObject().transform.position.x, transform.position.y);
			}
		}

		// Calculate rotation
		var lookTarget = (Vector3) lookDirectionTarget + new Vector3(0, 0, -zLookOffset) - transform.position;
		var lookDir = lookTarget.normalized;
		// The model turns at most a full circle per second.
		modelTransform.forward = Vector3.RotateTowards (modelTransform.forward, lookDir, Time.deltaTime * Mathf.PI * 2, float.PositiveInfinity);

		// Apply force in direction we look in (so not the direction we move in)
		if (Vector2.Angle(modelTransform.forward, lookDir) < 90) {
			rb.AddForce ((moveTarget - rb.position).normalized * movementSpeed * Time.deltaTime * 20 * rb.mass);
		} else {
			// The forward force isn't sufficient to stop us from our current direction, oops. So we apply backwards force to cancel while we stop the forward one
			rb.AddForce (- rb.velocity.normalized * movementSpeed * Time.deltaTime * 200 * rb.mass);
		}

		// During a vomit attack, the stream keeps aiming at the hit spot while the flier moves.
		if (vomitTarget != null) {
			projectile.transform.forward = ((Vector3) vomitTarget.Value - projectile.transform.position).normalized;
		}
	}

	protected override bool Attack(ITargetHandler target) {
		// The cooldown is set as soon as the attack is scheduled, so true means the attack is
		// queued, not that it landed.
		if (attackCooldown > 0) {
			return false;
		}

		if (target == null) {
			return false;
		}

		Rect attackableRect = target.GetAttackableRect ();

		Vector2 hitSpot = new Vector2 (UnityEngine.Random.Range (attackableRect.xMin, attackableRect.xMax), UnityEngine.Random.Range (attackableRect.yMin, attackableRect.yMax));

		DelayThenDo (attackDelay, delegate () {
			float dist = Vector3.Distance (hitSpot, projectile.transform.position);
			// Particle lifetime equals travel time, so the particle ends at the hit spot. Example:
			// 15 units at a start speed of 30 gives 0.5 seconds, which is also when the damage
			// lands.
			float travelTime = dist / projectile.startSpeed;

			projectile.transform.forward = ((Vector3) hitSpot - projectile.transform.position).normalized;
			projectile.startLifetime = travelTime;

			if (particleMode == ParticleMode.Projectile) {
				projectile.Emit (1);
			} else if (particleMode == ParticleMode.Vomit) {
				vomitTarget = hitSpot;
				projectile.Play();
				DelayThenDo(0.5f, delegate() {
					projectile.Stop();
					vomitTarget = null;
				});
			}

			PlayWorldSoundEvent(attackSoundKey, transform.position, 1.0f);

			DelayThenDo (travelTime, delegate () {
				// Effects apply only if the target's object still exists when the shot arrives.
				if (target.GetGameObject () != null) {
					if (attackType == AttackType.DirectDamage) {
						target.ApplyDamage (damage);
					} else if (attackType == AttackType.Ignite) {
						var mask = 1 << LayerMask.NameToLayer ("Rooms") | 1 << LayerMask.NameToLayer ("Pieces");

						// The burn area is centred on the flier, not on the hit spot.
						foreach (var collider in Physics2D.OverlapCircleAll(transform.position, damageRadius, mask)) {
							var burnableCandidate = collider.GetComponent<Burnable>();
							if (burnableCandidate) {
								// Only burn if no obstacles in between
								var isVisible = true;
								var rhits = Physics2D.RaycastAll(transform.position, (burnableCandidate.transform.position - transform.position), Vector3.Distance(transform.position, burnableCandidate.transform.position), mask);
								// A candidate burns only if every collider on the ray to it is a
								// Burnable, so any other room or piece in between blocks it.
								foreach (var rhit in rhits) {
									if (!rhit.collider.gameObject.GetComponent<Burnable>()) {
										isVisible = false;
										break;
									}
								}

								if (isVisible) {
									burnableCandidate.StartBurning(0.06f);
								}
							}
						}

						target.ApplyDamage (damage);
					} else if (attackType == AttackType.Freeze) {
						var mask = 1 << LayerMask.NameToLayer ("Rooms") | 1 << LayerMask.NameToLayer ("Pieces");

						// The same rule applies to freezing: only ShootingDefense objects within
						// damageRadius of the flier, with nothing but other ShootingDefense
						// colliders in between.
						foreach (var collider in Physics2D.OverlapCircleAll(transform.position, damageRadius, mask)) {
							var freezableCandidate = collider.GetComponent<ShootingDefense>();
							if (freezableCandidate) {
								// Only freeze if no obstacles in between
								var isVisible = true;
								var rhits = Physics2D.RaycastAll(transform.position, (freezableCandidate.transform.position - transform.position), Vector3.Distance(transform.position, freezableCandidate.transform.position), mask);
								foreach (var rhit in rhits) {
									if (!rhit.collider.gameObject.GetComponent<ShootingDefense>()) {
										isVisible = false;
										break;
									}
								}

								if (isVisible) {
									freezableCandidate.Freeze(0.5f);
								}
							}
						}

						target.ApplyDamage (damage);
					}

					PlayWorldSoundEvent(hitSoundKey, target.GetGameObject().transform.position, 1.0f);
				}
			});
		});

		attackCooldown = attackTime;

		return true;
	}

	void OnDrawGizmos () {
		Gizmos.DrawLine (transform.position, moveTarget);

		var attackTarget = GetAttackTarget ();
		if (attackTarget != null) {
			Gizmos.color = Color.red;
			Gizmos.DrawLine (transform.position, attackTarget.GetGameObject().transform.position);
			Gizmos.color = Color.white;
		}
	}

	void Move () {
		if (enemy == null || enemy.GetGameObject () == null) {
			enemy = null;
			return;
		}

		// The goal lies attackRange-1 past the enemy, along the direction from the flier to the
		// enemy. Example: flier at (0,10), enemy at (10,10) and attackRange 4 give (13,10) before
		// spacing.
		moveTarget = FindFreeSpot ((Vector2) enemy.GetGameObject ().transform.position + ((Vector2) enemy.GetGameObject ().transform.position - rb.position).normalized * (attackRange - 1));

		// If something is in the way, stop moving
		var hit = Physics2D.Raycast (transform.position, (moveTarget - (Vector2) transform.position).normalized, minDistanceToOtherFliers, 1 << LayerMask.NameToLayer ("Pieces") | 1 << LayerMask.NameToLayer ("Rooms"));
		// A room or piece within minDistanceToOtherFliers in the direction of the goal makes the
		// flier hold its current position.
		if (hit.collider != null) {
			moveTarget = transform.position;
		}

		lookDirectionTarget = (Vector2) enemy.GetGameObject ().transform.position;
	}

	void Stop () {
		// Holding still still goes through FindFreeSpot, so a flier crowded by others drifts away
		// from them.
		moveTarget = FindFreeSpot (rb.position);

		var hit = Physics2D.Raycast (transform.position, (moveTarget - (Vector2) transform.position).normalized, minDistanceToOtherFliers, 1 << LayerMask.NameToLayer ("Pieces") | 1 << LayerMask.NameToLayer ("Rooms"));
		if (hit.collider != null) {
			moveTarget = transform.position;
		}
	}

	/// <summary>
	/// Makes one pass over the other fliers. Each one closer than minDistanceToOtherFliers pushes
	/// the point directly away, to 2 units past the limit. Example: with a limit of 3 and another
	/// flier 1 unit away, the point moves 4 units and ends 5 away. Later pushes can move it back
	/// toward earlier fliers. A flier exactly on the point gives no push, since the zero vector
	/// normalizes to zero.
	/// </summary>
	Vector2 FindFreeSpot (Vector2 target) {
		Vector2 newTarget = target;
		foreach (var f in allFliers) {
			if (f == this) {
				continue;
			}

			var otherPosition = (Vector2) f.transform.position;

			float distance = Vector2.Distance (newTarget, otherPosition);
			if (distance < minDistanceToOtherFliers) {
				newTarget = newTarget + (newTarget - otherPosition).normalized * (minDistanceToOtherFliers - distance + 2);
			}
		}

		return newTarget;
	}

	void OnCollisionEnter2D (Collision2D collision) {
		if (collision.gameObject.layer == LayerMask.NameToLayer("Soldier") || collision.gameObject.layer == LayerMask.NameToLayer("SoldierFeet")) {
			return;
		}
		// Collisions with non-soldiers that are faster than minForceToCount add this flier's own
		// damage value to forceTaken.
		if (collision.relativeVelocity.magnitude > minForceToCount) {
			forceTaken += damage;
		}
	}


	public void OnAttackStarted(AttackManager attackManager) {
	}
	public void OnAttackEnded(AttackManager attackManager, bool victory) {
		attackEnded = true;
	}
	public void OnStarAchieved(int stars) {
	}
}
