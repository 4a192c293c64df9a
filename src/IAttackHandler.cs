/*
 * Receivers told when an attack starts, when it ends (won or lost), and of stars achieved.
 */
using UnityEngine.EventSystems;

public interface IAttackHandler : IEventSystemHandler {
	void OnAttackStarted(AttackManager attackManager);
	void OnAttackEnded(AttackManager attackManager, bool victory);
	void OnStarAchieved(int stars);
}
