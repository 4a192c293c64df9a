/*
 * Ammo that faces its horizontal velocity by flipping its x scale. As soon as a piece, room or the
 * ground comes within 2 units, it spawns a soldier at its position with z set to 0 and destroys
 * itself.
 */
using UnityEngine;

public class ParaAmmo : Projectile {
	public GameObject soldierPrefab;
	bool firstHit = true;

	new void Awake () {
		base.Awake ();
		// Sets the base Projectile's rotate flag to false.
		rotate = false;
	}

	public new void FixedUpdate () {
		var scale = gameObject.transform.localScale;
		scale.x = Mathf.Sign (GetComponent<Rigidbody2D>().velocity.x);
		transform.localScale = scale;

		var mask = 1 << LayerMask.NameToLayer ("Pieces") | 1 << LayerMask.NameToLayer ("Rooms") | 1 << LayerMask.NameToLayer("Ground");

		var collider = Physics2D.OverlapCircle(transform.position, 2, mask);
		// firstHit keeps it to one soldier, because Destroy takes effect only after the current
		// frame.
		if (collider != null && firstHit) {
			firstHit = false;
			var soldier = (GameObject) Instantiate(soldierPrefab);
			var pos = transform.position;
			pos.z = 0;
			soldier.transform.position = pos;
			Destroy(gameObject);
		}
	}
}
