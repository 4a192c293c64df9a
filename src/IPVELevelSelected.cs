/*
 * Receivers told of a chosen target: a PVE level string, or PVP.
 */
using UnityEngine.EventSystems;

public interface IPVELevelSelected : IEventSystemHandler {
	void SelectPVETarget(string level);
	void SelectPVPTarget();
}
