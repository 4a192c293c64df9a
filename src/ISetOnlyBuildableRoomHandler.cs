/*
 * Receivers told the single buildable room type, and when that limit clears.
 */
using UnityEngine.EventSystems;

public interface ISetOnlyBuildableRoomHandler : IEventSystemHandler {
	void OnSetOnlyBuildableRoom(BuildingPiece.BuildingType type);
	void OnClearOnlyBuildableRoom();
}
