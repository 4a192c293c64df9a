/*
 * Receivers told to show inspection of a building piece, and to hide it.
 */
using UnityEngine.EventSystems;

public interface IInspectRoomHandler : IEventSystemHandler {
	void OnDisplayInspectRoom(BuildingPiece piece);
	void OnHideInspectRoom();
}
