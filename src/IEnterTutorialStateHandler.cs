/*
 * Receivers told the tutorial state that a tutorial manager enters.
 */
using UnityEngine.EventSystems;

public interface IEnterTutorialStateHandler : IEventSystemHandler {
	void OnEnterTutorialState(TutorialManager tutorialManager, TutorialManager.TutorialState newState);
}
