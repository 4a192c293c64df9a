using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityTest;

/// <summary>
/// Handles navigating between game views and state sanitization between runs
/// </summary>
public class BaseIntegrationTest : GameViewBehaviour
{
	protected GameViewController.GameView nextStep = GameViewController.GameView.None;
	protected GameViewController.GameView current;
	protected bool initialized = false;
	private bool firstTick = false;

	// Simple version of dependency pattern for supplementing GameView asserts, some steps might require extra checking to be completed 
	private Dictionary<GameViewController.GameView, Action> actionsOnViewLoad = new Dictionary<GameViewController.GameView, Action>();

	protected void Reset ()
	{
		GameObject[] allGameObjects = GameObject.FindObjectsOfType<GameObject> ();
		// Keep the test framework objects alive
		foreach (GameObject go in allGameObjects) {
			// Objects carrying a TestComponent or TestRunner survive the cleanup.
			if (go.GetComponent<TestComponent> () == null && go.GetComponent<TestRunner> () == null) {
				Destroy (go);
			}
		}
		currentGameView = GameViewController.GameView.None;

		ClientConfig.cid = 0;
		ClientConfig.uid = 0;

		LoggingHelper.ClearSessionId ();

		// Loaded additively so the surviving test runner objects stay in place next to the start
		// scene.
		Application.LoadLevelAdditive ("Init");
	}

	#region unity callbacks

	void Update ()
	{
		if (initialized) {
			// Only the view under test or the awaited next step may be shown; any other view fails
			// the test.
			IntegrationTest.Assert (currentGameView == current || currentGameView == nextStep, "Current gameview is not expected: " + currentGameView);

			firstTick = false;
			if (currentGameView == nextStep) {
				current = nextStep;
				nextStep = GameViewController.GameView.None;

				// Entered next game view, _Tick once to let things get initialized
				firstTick = true;
			}

			if (firstTick) {
				// Keys are unique, so at most one action runs, only on the first frame after
				// entering the view; removing it afterwards keeps re-entry from repeating it.
				foreach (GameViewController.GameView cachedView in actionsOnViewLoad.Keys) {
					if (cachedView == current) {
						Action cachedAction = actionsOnViewLoad [cachedView];
						cachedAction.Invoke ();
						break;
					}
				}
				actionsOnViewLoad.Remove (current);
			}
		}
	}

	#endregion

	protected void DoOnViewLoaded (GameViewController.GameView onViewLoaded, Action action)
	{
		// Dictionary.Add throws if an action is already registered for this view.
		actionsOnViewLoad.Add (onViewLoaded, action);
	}

	#region ui

	protected Button GetButton (string name)
	{
		Button button = null;
		// With duplicate names, the last button found is returned.
		foreach (Button b in GameObject.FindObjectsOfType<Button>()) {
			if (b.gameObject.name == name) {
				button = b;
			}
		}
		IntegrationTest.Assert (button != null, name + " button not found");
		return button;
	}

	protected void ClickButton (Button button)
	{
		PointerEventData pointerData = new PointerEventData (EventSystem.current);
		pointerData.position = uiCamera.cam.WorldToScreenPoint (button.transform.position);

		List<RaycastResult> raycastResults = new List<RaycastResult> ();
		// Raycast the clicked position
		EventSystem.current.RaycastAll (pointerData, raycastResults);
		raycastResults.OrderBy (x => x.index);

		bool clickable = false;
		// Hit object should be the button (or a item)
		foreach (RaycastResult result in raycastResults) {
			Debug.Log ("Raycast result: " + result.gameObject.name + " at " + result.index + " - " + result.distance);
			if (result.gameObject == button.gameObject) {
				clickable = true;
				break;
			} else if (result.gameObject.transform.IsChildOf (button.gameObject.transform)) {
				continue;
			} else {
				// The hit object is nor the button nor its child - it will block the click
				break;
			}
		}

		IntegrationTest.Assert (clickable, name + " button is not clickable");
		// Send click signal
		ExecuteEvents.Execute (button.gameObject, pointerData, ExecuteEvents.pointerClickHandler);
	}

	#endregion
}
