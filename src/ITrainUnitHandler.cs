/*
 * Receivers told that a unit of an ammo type was queued.
 */
using UnityEngine.EventSystems;

public interface ITrainUnitHandler : IEventSystemHandler {
	void OnUnitQueued(AerialLauncher.AmmoType type);
}
