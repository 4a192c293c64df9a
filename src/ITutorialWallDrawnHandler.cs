/*
 * Receivers told that the tutorial's wall was drawn.
 */
using UnityEngine.EventSystems;

public interface ITutorialWallDrawnHandler : IEventSystemHandler {
	void OnTutorialWallDrawn();
}
