/*
 * Receivers told a building piece took the given damage.
 */
using UnityEngine.EventSystems;

public interface IRoomDamagedHandler : IEventSystemHandler {
	void RoomDamaged(BuildingPiece piece, float damage);
}
