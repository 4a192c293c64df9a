/*
 * Receivers asked to highlight the tutorial target with a given ID.
 */
using UnityEngine.EventSystems;

public interface ITutorialHighlightHandler : IEventSystemHandler {
	void OnTutorialHighlightTarget(string highlightId);
}
