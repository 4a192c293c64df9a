/*
 * Event-system callback with no arguments, signalling that a tutorial objective was completed.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public interface ICompleteTutorialObjectiveHandler : IEventSystemHandler {
	void OnTutorialObjectiveCompleted ();
}
