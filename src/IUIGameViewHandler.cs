/*
 * Receivers told that the game view was shown or hidden.
 */
using UnityEngine.EventSystems;

public interface IUIGameViewHandler : IEventSystemHandler {
	void OnGameViewShown();
	void OnGameViewHidden();
}
