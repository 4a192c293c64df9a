/*
 * Receivers told that no ammo is selected.
 */
using UnityEngine.EventSystems;

public interface INoAmmoSelectedHandler : IEventSystemHandler {
	void OnNoAmmoSelected();
}
