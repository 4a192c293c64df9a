/*
 * Event-system callback that reports a built room's building type and world position.
 */
using UnityEngine.EventSystems;

public interface IBuildRoomHandler : IEventSystemHandler {
	void OnRoomBuilt(BuildingPiece.BuildingType buildingType, UnityEngine.Vector3 position);
}
