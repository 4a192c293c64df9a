/*
 * Receivers told which shooting defence was selected, and when none is.
 */
using UnityEngine.EventSystems;

public interface IDefenseSelectHandler : IEventSystemHandler {
	void OnDefenseSelected(ShootingDefense defense);
	void OnDefenseDeselected();
}
