/*
 * Steers a physics-driven dragon. It targets the topmost room or piece found by a wide downward
 * box cast and pushes its Rigidbody2D toward that point. After its first hit it flies to a point
 * 30 units above its spawn and rests for attackTime before it picks a new target.
 */
using UnityEngine;

public class DragonController  : SoldierBaseController {
	Vector3? currentTarget;
	Vector3 startPos;
	Rigidbody2D rigid;
	float resetAt;
	bool resting;
	public GameObject graphics;

	new protected void Start () {
		base.Start();

		startPos = transform.position + new Vector3(0, 30f);

		rigid = GetComponent<Rigidbody2D>();

		animator = GetComponentInChildren<Animator>();
	}

	new protected void Update () {
		base.Update();

		animator.SetFloat ("hSpeed", rigid.velocity.magnitude);

		if (resting && Time.time > resetAt) {
			currentTarget = null;
			resting = false;
		}

		// Find target if we don't have one
		if (currentTarget == null && Time.time > resetAt) {
			var mask = 1 << LayerMask.NameToLayer ("Rooms") | 1 << LayerMask.NameToLayer ("Pieces");

			// Sweeps a 1000-wide box down from y 200, so the first surface hit anywhere across
			// that span becomes the target.
			var hit = Physics2D.BoxCast (new Vector2 (0, 200), new Vector2 (1000, 1), 0, -Vector2.up, 200, mask);

			currentTarget = hit.point;
		}

		Vector3 lookDir;

		if (currentTarget != null) {
			var toTarget = currentTarget.Value - transform.position;

			lookDir = toTarget;

			if (rigid.velocity.magnitude < movementSpeed) {
				// An axis on which velocity and target differ in sign gets eight times the push,
				// so the dragon turns faster. Example: moving right with the target 4 units to the
				// left gives an x force of -4*8*12 = -384.
				float divergenceFactorX = Mathf.Sign(rigid.velocity.x) != Mathf.Sign(toTarget.x) ? 8 : 1;
				float divergenceFactorY = Mathf.Sign(rigid.velocity.y) != Mathf.Sign(toTarget.y) ? 8 : 1;
				Vector3 force = new Vector3 (toTarget.x * divergenceFactorX, toTarget.y * divergenceFactorY) * 12;

				rigid.AddForce (force);
			}
		} else {
			lookDir = rigid.velocity;
		}

		// Apply rotation
		float maxTurn = 5 * Time.deltaTime;
		var newForward = Vector3.RotateTowards(graphics.transform.forward, lookDir, maxTurn, 0);
		graphics.transform.rotation = Quaternion.LookRotation(newForward);
	}

	void OnCollisionEnter2D (Collision2D col) {
		if (!resting && currentTarget != null && Time.time > resetAt) {
			currentTarget = startPos;
			resetAt = Time.time + attackTime;
			resting = true;
		}
	}
}
