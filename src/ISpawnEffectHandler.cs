/*
 * Requests an effect at a world position; size defaults to 1 and delay to 0.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public interface ISpawnEffectHandler : IEventSystemHandler {
	void SpawnEffect(EffectManager.EffectType type, Vector3 worldPosition, float size = 1f, float delay = 0f);
}
