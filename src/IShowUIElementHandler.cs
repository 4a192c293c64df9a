/*
 * Receivers told that a UI element was shown.
 */
using UnityEngine.EventSystems;

public interface IShowUIElementHandler : IEventSystemHandler {
	void OnUIElementShown();
}
