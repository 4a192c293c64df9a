/*
 * Event-system callback that asks a handler to show the battle log.
 */
using UnityEngine.EventSystems;

public interface IDisplayBattleLog : IEventSystemHandler {
	void OnBattleLogShow();
}
