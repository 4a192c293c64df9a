/*
 * Ammo that bursts on its first collision. It sets alight every Burnable within 1.5 units that it
 * can reach with a clear line, where any non-Burnable collider along the ray blocks. Then it
 * spawns the hit effect and destroys itself.
 */
using UnityEngine;

public class IgnitingAmmo : MonoBehaviour {
	public GameObject hitEffect;
	float radius = 1.5f;

	void Explode() {
		var mask = 1 << LayerMask.NameToLayer ("Rooms") | 1 << LayerMask.NameToLayer ("Pieces");

		foreach (var collider in Physics2D.OverlapCircleAll(transform.position, radius, mask)) {
			var burnableCandidate = collider.GetComponent<Burnable>();
			if (burnableCandidate) {
				// Only burn if no obstacles in between
				var isVisible = true;
				var rhits = Physics2D.RaycastAll(transform.position, (burnableCandidate.transform.position - transform.position), Vector3.Distance(transform.position, burnableCandidate.transform.position), mask);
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

		var effect = (GameObject) Instantiate(hitEffect);
		effect.transform.position = transform.position;
	}

	void OnCollisionEnter2D (Collision2D collision) {
		Explode();
		Destroy(gameObject);
	}
}
