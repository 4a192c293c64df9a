/*
 * Keeps a pool of effect instances for each effect type, and the pool persists across scene loads.
 * Start fills each pool with prewarm copies of its prefab, parented under this object. SpawnEffect
 * reuses the first instance not in use and grows the pool by one when all are busy, so pools never
 * shrink.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;
using System.Collections.Generic;

public class EffectManager : GameViewBehaviour, ISpawnEffectHandler
{
	public enum EffectType
	{
		BuildingRubble,
		SoldierDeath,
		BackdropDestroy,
		DefensiveRoomDestroy,
		ManaLooted,
		GoldLooted,
		RoomExploded,
		TroopSpawned,
		RoomDestroyed,
        FireballExplosion
	}

	[Serializable]
	public class EffectPrefab
	{
		public EffectType effectType;
		public GameObject prefab;
		public int prewarm = 5;

		public List<EffectInstance> instances = new List<EffectInstance>();
	}

	public List<EffectPrefab> effectPrefabs;

	void Start()
	{
		DontDestroyOnLoad(gameObject);

		foreach (var effectPrefab in effectPrefabs)
		{
			// Replaces any list filled in the Inspector, so only prewarmed instances start in the
			// pool.
			effectPrefab.instances = new List<EffectInstance>();
			for (var i = 0; i < effectPrefab.prewarm; i++)
			{
				var newObject = Instantiate (effectPrefab.prefab, Vector3.zero, Quaternion.identity) as GameObject;
				newObject.transform.SetParent (transform);
				newObject.transform.localScale = Vector3.one;
				var newInstance = newObject.GetComponent<EffectInstance>();
				effectPrefab.instances.Add(newInstance);
			}
		}
	}

	public void SpawnEffect(EffectType effectType, Vector3 worldPosition, float size = 1f, float delay = 0f)
	{
        // The prefab lookup happens at once, but the instance is picked only after the delay; an
        // unknown type logs an error in GetPrefab and spawns nothing.
        EffectPrefab effectPrefab = GetPrefab (effectType);
        if (effectPrefab == null) {
            return;
        }
		DelayThenDo (delay, () =>
		             {
			var success = false;
			for (var i = 0; i < effectPrefab.instances.Count && !success; i++)
			{
				if (!effectPrefab.instances[i].inUse)
				{
					effectPrefab.instances[i].Spawn(worldPosition, size);
					success = true;
				}
			}
			if (!success)
			{
				var newObject = Instantiate (effectPrefab.prefab, Vector3.zero, Quaternion.identity) as GameObject;
				newObject.transform.SetParent (transform);
				newObject.transform.localScale = Vector3.one;
				var newInstance = newObject.GetComponent<EffectInstance>();
				effectPrefab.instances.Add(newInstance);
				newInstance.Spawn(worldPosition, size);
			}
		});
	}
	#region Private helpers

	private EffectPrefab GetPrefab(EffectType type)
	{
		// With duplicate entries for one type, the first in the list wins.
		foreach (var effectPrefab in effectPrefabs)
		{
			if (effectPrefab.effectType == type)
				return effectPrefab;
		}
		Debug.LogError("no effect prefab found! " + type);
		return null;
	}

	#endregion
}
