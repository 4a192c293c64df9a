/*
 * Receivers told to hide rooms for a while and to return them; MovableObject sets a
 * pointer-following room down on return.
 */
using UnityEngine.EventSystems;

public interface IBuildShowRoomsHandler : IEventSystemHandler {
	void OnTemporarilyHideRooms();
	void OnReturnRooms();
}
