/*
 * A pooled effect whose size argument is a particle count, not a scale. Spawn rounds it (2.6
 * becomes 3), and StartParticleSystem emits that many particles, capped at 100, from each matching
 * system.
 */
using UnityEngine;

public class CountableEffectInstance : EffectInstance
{
	//just to prevent crashing for huge numbers
	private const int MAX_COUNT = 100;

	int count;

	public override void Spawn(Vector3 worldPosition, float size)
	{
		count = Mathf.RoundToInt(size);
		inUse = true;
		transform.position = worldPosition;

		animator.SetTrigger("spawn");

		DelayThenDo(5, () => inUse = false);
	}

	public override void StartParticleSystem(string particleSystemName)
	{
		foreach (var system in particleSystems)
		{
			if (system.name.ToLower() == particleSystemName.ToLower())
				system.Emit(Mathf.Min(count, MAX_COUNT));
		}
	}
}
