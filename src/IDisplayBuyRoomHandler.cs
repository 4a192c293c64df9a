/*
 * Receivers told to show buying for a room's info, and to hide it.
 */
using UnityEngine.EventSystems;

public interface IDisplayBuyRoomHandler : IEventSystemHandler {
	void OnDisplayBuyRoom(GameViewData.RoomInfo roomInfo);
	void OnHideBuyRoom();
}
