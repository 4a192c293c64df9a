/*
 * A pooled visual effect: Spawn marks it busy, places and scales it at the given point and
 * triggers its spawn animation.
 */
using UnityEngine;
using System.Collections.Generic;

public class EffectInstance : GameViewBehaviour
{
	public List<ParticleSystem> particleSystems;
	public bool inUse;
	public float effectLength = 5f;
	
	public virtual void Spawn(Vector3 worldPosition, float size)
	{
		inUse = true;
		transform.position = worldPosition;
		transform.localScale = Vector3.one * size;
		
		animator.SetTrigger("spawn");
		
		// The instance returns to the pool effectLength seconds after each spawn.
		DelayThenDo(effectLength, () => inUse = false);
	}
	
	public virtual void StartParticleSystem(string particleSystemName)
	{
		foreach (var system in particleSystems)
		{
			// The name match ignores case and plays every matching system; if none matches,
			// nothing plays.
			if (system.name.ToLower() == particleSystemName.ToLower())
				system.Play();
		}
	}
}
