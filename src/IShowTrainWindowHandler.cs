/*
 * Receivers asked to show the train window for a building piece.
 */
using UnityEngine.EventSystems;

public interface IShowTrainWindowHandler : IEventSystemHandler {
	void OnShowTrainWindow(BuildingPiece piece);
}
