/*
 * Receivers given a construction piece that was placed.
 */
using UnityEngine.EventSystems;

public interface IPiecePlacedHandler : IEventSystemHandler {
	void OnPiecePlaced(ConstructionPiece piece);
}
