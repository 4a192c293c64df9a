/*
 * Attackable object: PosTargetAmmoBase gets these from Target.GetTargets, applies its damage, then
 * reads GetGameObject.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public interface ITargetHandler : IEventSystemHandler {
	Target.Team GetTeam();
	bool IsTargetable();
	bool HasAllTargetingTags(params Target.TargetTag[] tags);
	bool HasAnyTargetingTag(params Target.TargetTag[] tags);
	GameObject GetGameObject();
	void ApplyDamage(float damage);
	Rect GetAttackableRect();
}
