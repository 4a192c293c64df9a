/*
 * Lightning defense that deals its damage at once and draws a short jagged line between the tower
 * and the target. The line is placed at the target, offset 2 units on z, drawn above other sprites
 * and removed after 0.3 s.
 */
using System;
using System.Linq;
using UnityEngine;

public class LightningDef : ShootingDefense
{
	public GameObject effectPrefab;
	private float lightningNoiseFactor = 0.5f;

	public override void FireAtTarget(ITargetHandler target)
	{
		GameObject particle = Instantiate(effectPrefab) as GameObject;
		particle.transform.position = target.GetGameObject().transform.position + new Vector3(0, 0, -2);

		var lifetime = particle.AddComponent<Lifetime>();
		lifetime.lifetime = 0.3f;

		var lRenderer = particle.GetComponent<LineRenderer>();
		lRenderer.GetComponent<Renderer>().sortingOrder = 10000;
		var diff = transform.position - target.GetGameObject().transform.position;

		// One segment per whole unit of distance: a gap of 6.7 units gives 6 segments and 7
		// vertices.
		int numVertices = (int)Vector3.Distance(Vector2.zero, diff);
		lRenderer.SetVertexCount(numVertices + 1);

		// do noise
		if ( numVertices > 1)
		foreach ( var i in Enumerable.Range(1, numVertices - 1))
		{
			lRenderer.SetPosition(i, diff * ((float) i / numVertices)
			                      + new Vector3(UnityEngine.Random.Range(-lightningNoiseFactor, lightningNoiseFactor), 
			              						UnityEngine.Random.Range(-lightningNoiseFactor, lightningNoiseFactor)));
		}

		lRenderer.SetPosition(numVertices, diff);
		target.ApplyDamage(damage);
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
