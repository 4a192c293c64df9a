/*
 * Receivers told the aerial launcher ammo type chosen, or that the choice cleared.
 */
using UnityEngine.EventSystems;

public interface ISelectAmmoHandler : IEventSystemHandler {
	void OnAmmoSelected(AerialLauncher.AmmoType type);
	void OnClearAmmoSelection();
}
