/*
 * Receivers told that a PVE level was completed.
 */
using UnityEngine.EventSystems;

public interface IPVELevelCompleted : IEventSystemHandler {
	void PVELevelCompleted();
}
