/*
 * Guides the player through tutorial building steps by reacting to tutorial state changes,
 * completed objectives and drawn walls. Awake hides the target area and every arrow. Entering a
 * state then pans or zooms the camera and starts a counter, and later completed objectives advance
 * that counter to show and then hide the target area. The nest flag splits the behavior: a nest
 * instance handles the wall arrows, the walls step and the nest step, while other instances handle
 * only the first room step.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialRoomPlacement : GameViewBehaviour, ICompleteTutorialObjectiveHandler, IEnterTutorialStateHandler, ITutorialWallDrawnHandler {

	/// <summary>
	/// Null while no placement step is being counted; it is set to 0 when a counted step begins, so
	/// only completions after that point count.
	/// </summary>
	private int? objectiveCounter;
	public GameObject targetArea;

	public List<GameObject> arrows;
	private int wallIndex;

	public bool nest;

	void Awake() {
		base.Awake();
		targetArea.SetActive(false);
		foreach (GameObject obj in arrows) {
			obj.SetActive(false);
		}
	}

	public void OnEnterTutorialState(TutorialManager tutorialManager, TutorialManager.TutorialState newState) {
		if (nest) {

			// I'm gonna throw in the zoom in a hacky way...

			if (newState == TutorialManager.TutorialState.BuildFirstWalls) {
				arrows[0].SetActive(true);

				BroadcastToAllGameObjectsWithInterface<IPanCameraToTargetHandler>((x, y) => {
					x.OnMoveCameraToTarget(transform.position + new Vector3(0, -6) );
				});

				BroadcastToAllGameObjectsWithInterface<IPanCameraToTargetHandler>((x, y) => {
					x.OnZoomCameraBy( 8 );
				});
			}

			if (newState == TutorialManager.TutorialState.BuildNest) {
				objectiveCounter = 0;

				BroadcastToAllGameObjectsWithInterface<IPanCameraToTargetHandler>((x, y) => {
					x.OnMoveCameraToTarget(transform.position);
				});

				BroadcastToAllGameObjectsWithInterface<IPanCameraToTargetHandler>((x, y) => {
					x.OnZoomCameraBy(20 );
				});
			}


		}
		else if (newState == TutorialManager.TutorialState.BuildFirstRoom) {
			objectiveCounter = 0;
			BroadcastToAllGameObjectsWithInterface<IPanCameraToTargetHandler>((x, y) => {
				x.OnMoveCameraToTarget(transform.position);
			});
		}
	}

	/// <summary>
	/// Counts completions from 0. The second one shows the target area and pans to it. The third
	/// hides the area and sets the counter back to null, so later completions are ignored.
	/// </summary>
	public void OnTutorialObjectiveCompleted() {
		if (objectiveCounter != null) {
			objectiveCounter ++;

			if (objectiveCounter == 2) {
				targetArea.SetActive(true);

				BroadcastToAllGameObjectsWithInterface<IPanCameraToTargetHandler>((x, y) => {
					x.OnMoveCameraToTarget(transform.position);
				});
			}

			// 2 for second, 3 for barrier --- no more counting
			if (objectiveCounter == 3) {
				targetArea.SetActive(false);
				objectiveCounter = null;
			}
		}
	}

	/// <summary>
	/// Moves the visible arrow one step per drawn wall. From wallIndex 0, the first wall shows
	/// arrows[1] if it exists and hides arrows[0].
	/// </summary>
	public void OnTutorialWallDrawn () {
		if (!nest) {
			return;
		}

		wallIndex ++;
		if (arrows.Count > wallIndex) {
			arrows[wallIndex].SetActive(true);
		}
		arrows[wallIndex-1].SetActive(false);
	}
}
