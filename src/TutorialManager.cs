using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Drives the tutorial as a linear walk through TutorialState, where NextState simply increments
/// the enum, so the declaration order of the enum values is the tutorial order.
/// </summary>
public class TutorialManager : GameViewBehaviour, IViewTransitionHandler, ICompleteTutorialObjectiveHandler, IDisplayTutorialDialogHandler {

	public static TutorialManager.TutorialState tutorialState;
	public List<TutorialManager.TutorialPhase> phases;

	private bool debugSkipTutorial;

	private bool loadWhenEnteringNextView;
	private TutorialManager.TutorialState loadStateWhenEnteringNextView;

	private static TutorialManager singleton;

	private int completedQueue;

	/// <summary>
	/// States that a reload must not resume from; Init steps the saved state backwards until it
	/// reaches one not in this list. None is absent, so the backward walk stops there at the
	/// latest.
	/// </summary>
	private List<TutorialManager.TutorialState> cantStartFromThese = new List<TutorialManager.TutorialState>(){
		TutorialManager.TutorialState.BuildFirstWalls,
		TutorialManager.TutorialState.SelectWood,
		TutorialManager.TutorialState.FirstValidate,
		TutorialManager.TutorialState.ReturnToMain,
		TutorialManager.TutorialState.WatchAttack,
		TutorialManager.TutorialState.RevengeAttack,
		TutorialManager.TutorialState.FireAtCastle,
		TutorialManager.TutorialState.SelectWhelp,
		TutorialManager.TutorialState.DeployTroops,
		TutorialManager.TutorialState.FinishAttack,
		TutorialManager.TutorialState.AttackResult,
		TutorialManager.TutorialState.BuildNest,
		TutorialManager.TutorialState.VerifyAgain,
		TutorialManager.TutorialState.TrainWhelps,
	};

	public static AerialLauncher.AmmoType TutorialDragonType = AerialLauncher.AmmoType.BOLT_DRAGON;

	public static bool buildingInspectEnabled = true;
	
	// Init
	public static TutorialManager GetSingleton() {

		if (singleton == null) {
			singleton = FindObjectOfType<TutorialManager>();
		}
		return singleton;
		
	}

	public void Init() {

		TutorialManager.TutorialState state;

		if (GameEditorSettings.NETWORKING_ENABLED) {
			// NetworkManager already initialized tutorialState.
			state = tutorialState;
		} else {
			// Without networking, the state comes from PlayerPrefs, defaulting to Welcome. A
			// stored name that is not a TutorialState makes Enum.Parse throw.
			state = (TutorialManager.TutorialState) System.Enum.Parse(typeof(TutorialManager.TutorialState), PlayerPrefs.GetString("tutorial_state", TutorialManager.TutorialState.Welcome.ToString()));
		}

		// *** DEBUG ***
		if (debugSkipTutorial || GameEditorSettings.IS_EDITOR) {
			loadStateWhenEnteringNextView = TutorialManager.TutorialState.Done;
			loadWhenEnteringNextView = true;
		} else {
			if (state == TutorialManager.TutorialState.None) {
				// Start from beginning
				loadStateWhenEnteringNextView = TutorialManager.TutorialState.Welcome;
				loadWhenEnteringNextView = true;
			} else {
				// Example: a saved SelectWood steps back past GoToBuildAgain's successors to
				// GoToBuildAgain, which is also one of the server save points.
				while (cantStartFromThese.Contains(state)) {
					state--;
				}

				loadStateWhenEnteringNextView = state;
				loadWhenEnteringNextView = true;
			}
		}

	}

	
	public void OnHideViewUI(GameViewController.GameView view, GameViewController.GameView nextView, bool showTransitionUI) {
	}
	
	// Handle loading tutorial state when first entering home.
	public void OnDisplayNewUI(GameViewController.GameView view, GameViewController.GameView oldView, bool showTransitionUI) {

		// The first real view after startup loads the pending state; Start and ServerBlocks are
		// skipped so the load waits for a view the tutorial can run in.
		if (view == GameViewController.GameView.Start || view == GameViewController.GameView.ServerBlocks) {
			return;
		}

		if (loadWhenEnteringNextView) {
			loadWhenEnteringNextView = false;
			FastForward(loadStateWhenEnteringNextView);
		}

		// Three stones are granted on entering Attack during SelectAmmo, so the player is never
		// without ammo here.
		if (tutorialState == TutorialManager.TutorialState.SelectAmmo && view == GameViewController.GameView.Attack) {
			// Make sure you have ammo on the attack finding screen. Even at the top right before we enter attack, there are attacklist calls which determine whether a new opponent may be found or not.
			AttackInventory.GetSingleton().AddToInventory(AerialLauncher.AmmoType.AMMO_STONE, 3);
		}

	}

	// Next
	private void NextState() {

		tutorialState++;

		// Going past YoureDone lands on Done, so Done is never left by NextState.
		if (tutorialState > TutorialState.YoureDone) {
			tutorialState = TutorialState.Done;
		}

		LoggingHelper.Logger.Log("tutorial_next_state", new Dictionary<string, object>{{"state", tutorialState.ToString()}});

		StartState();
	}

	// Begin next state
	private void StartState() {

		// A tutorial resumed after its walls and nest were validated goes on from the nest's training.
		if (tutorialState == TutorialState.GoToBuildAgain && BuildingPiece.GetAllBuildings().Exists(x => x.type == BuildingPiece.BuildingType.NEST)) {
			tutorialState = TutorialState.GoToTrain;
		}

		// Save tutorial state to server. Save some redundant progress all along the way.
		if (tutorialState == TutorialState.Done || tutorialState == TutorialState.SelectAmmo || tutorialState == TutorialState.GoToBuildAgain) {
			NetworkManager.GetSingleton().SaveTutorialProgress(tutorialState);
		}

		// Save in playerprefs as well, without server interaction.
		PlayerPrefs.SetString("tutorial_state", tutorialState.ToString());
		PlayerPrefs.Save();



		// Set up the next tutorial state:

		// If in build mod under non-build places, or vice versa, then jump back or forward in Unity scenes as needed.

		if (tutorialState >= TutorialState.BuildFirstRoom && tutorialState < TutorialState.ReturnToMain || tutorialState == TutorialState.BuildNest) {
			if (currentGameView != GameViewController.GameView.Build) {
				loadWhenEnteringNextView = true;
				loadStateWhenEnteringNextView = tutorialState;
				RequestGameView(GameViewController.GameView.Build, GameViewController.GameViewChangeSource.System);
				return;
			}
		}

		// WatchAttack relies on a ShootingDefense and a UIAttack existing in the scene;
		// FindObjectOfType returns null otherwise.
		if (tutorialState == TutorialState.WatchAttack) {
			// Instantly complete the shooting defense.
			ShootingDefense shootingDefense = FindObjectOfType<ShootingDefense>();
			shootingDefense.GetBuilding().InstantComplete();
			FindObjectOfType<UIAttack>().HideForCinematic();

			// Attack your own castle.
			NetworkManager.GetSingleton().AttackOwnCastle();
			// Attack the base. (Server should say "find an opponent" as well as tutorialCinematic = true.
			AttackManager.tutorialCinematic = true;
		}
		else if (tutorialState == TutorialState.RevengeAttack) {
			AttackManager.tutorialCinematic = true;
		}
		else if (tutorialState == TutorialState.SelectAmmo) {
			AttackManager.tutorialCinematic = false;
			AttackManager.tutorialFirstAttack = true;
			UIFindOpponent.randomOpponent = false;
			UIFindOpponent.levelToAttack = "pve_tutorial";
			RequestGameView(GameViewController.GameView.FindOpponent, GameViewController.GameViewChangeSource.System);
		}
		else if (tutorialState == TutorialState.FireAtCastle) {
			AttackManager.tutorialCinematic = false;
			AttackManager.tutorialFirstAttack = true;
		}
		else if (tutorialState == TutorialState.SelectWhelp) {
			AttackManager.tutorialCinematic = false;
			AttackManager.tutorialFirstAttack = true;
			AttackInventory.GetSingleton().AddToInventory(TutorialDragonType, 3);
		}
		else if (tutorialState == TutorialState.SelectUsername) {
			BroadcastToAllGameObjectsWithInterface<IGameLoginHandler>( (x, y) => {
				x.OnRegisterShow();	
			});

			RequestGameView(GameViewController.GameView.Register, GameViewController.GameViewChangeSource.System);
		}
		else {
			AttackManager.tutorialFirstAttack = false;
			AttackManager.tutorialCinematic = false;
		}

		// Inspecting buildings stays disabled until GoToTrain.
		buildingInspectEnabled = tutorialState >= TutorialState.GoToTrain;


		BroadcastToAllGameObjectsWithInterface<IEnterTutorialStateHandler> ((x, y) => {
			x.OnEnterTutorialState(this, tutorialState);
		});

		TutorialManager.TutorialPhase phase = GetTutorialPhase(tutorialState);
		if (phase != null) {
			// The phase's lines are appended to any still-queued lines rather than replacing them.
			lineQueue.AddRange(phase.lines);

			if (lineQueue.Count > 0) {
				StartLine();
			}
		}

		// Handle a few side behaviors for a bit of duct tape.
		if (tutorialState == TutorialManager.TutorialState.GoToTrain) {
			// Instantly complete the nest. Should be a nice continuous effect.
			DelayThenDo(2, () => {
				TroopHousing nest = FindObjectOfType<TroopHousing>();
				nest.GetComponent<BuildingPiece>().InstantComplete();
				BroadcastToAllGameObjectsWithInterface<IPanCameraToTargetHandler>((x, y) => {
					x.OnMoveCameraToTarget(nest.transform.position);
				});

				BroadcastToAllGameObjectsWithInterface<IPanCameraToTargetHandler>((x, y) => {
					x.OnZoomCameraBy(3f);
				});
			});

		}
	}


	// Jumps off from whatever you were doing and starts from a specific tutorial state. Useful for a "skip" button or something like that.
	private void FastForward(TutorialManager.TutorialState state) {
		tutorialState = state;
		StartState();
	}

	// Dialog convos

	private List<TutorialManager.TutorialPhase.DialogLine> lineQueue = new List<TutorialManager.TutorialPhase.DialogLine>();

	/// <summary>
	/// Shows the head of lineQueue and removes it, so the queue must hold at least one line.
	/// </summary>
	private void StartLine() {
		if (lineQueue[0].highlightOnStart != string.Empty) {
			BroadcastToAllGameObjectsWithInterface <ITutorialHighlightHandler> ((x, y) => {
				x.OnTutorialHighlightTarget(lineQueue[0].highlightOnStart);	
			});	
		}

		BroadcastToAllGameObjectsWithInterface<IDisplayTutorialDialogHandler> ((x, y) => {
			// Lines with tapToAdvance are passed as not requiring task completion.
			x.OnDisplayTutorialDialog(lineQueue[0].character, lineQueue[0].textKey, lineQueue[0].blockInteraction, !lineQueue[0].tapToAdvance, lineQueue[0].keepBlockingAfterLine, lineQueue[0].displayOnTopLeft, lineQueue[0].displayOnBottomRight);	
		});	
		

		lineQueue.RemoveAt(0);
	}

	// Look up the dialog sequence for a specific state (takes O(length of list) time)
	private TutorialManager.TutorialPhase GetTutorialPhase(TutorialManager.TutorialState state) {
		foreach (TutorialManager.TutorialPhase phase in phases) {
			if (phase.tutorialState == state) {
				return phase;
			}
		}

		Debug.LogWarning("no tutorial phase found for " + state.ToString());
		return null;
	}
	

	[System.Serializable]
	public class TutorialPhase {
		public TutorialState tutorialState;
		public List<DialogLine> lines;

		[System.Serializable]
		public class DialogLine {
			public string textKey;
			public TutorialDialogController.TutorialCharacter character;
			public bool blockInteraction;
			public bool tapToAdvance;
			public bool keepBlockingAfterLine;
			public bool displayOnTopLeft;
			public bool displayOnBottomRight;
			public string highlightOnStart = string.Empty;
		}
	}

	public void OnDisplayTutorialDialog (TutorialDialogController.TutorialCharacter character, string dialogKey, bool blockInteraction, bool requireTaskCompletionToContinue, bool keepBlocking, bool displayOnTopLeft, bool displayOnBottomRight) {
	}

	private System.Collections.IEnumerator WaitAndCallOnHideTutorialDialog() {
		Debug.Log ("WaitAndCallOnHideTutorialDialog");
		yield return new WaitForSeconds(.5f);
		OnHideTutorialDialog();
	}
	

	// Invoked when one dialog window should disappear. Until you make a new one, there's nothing obstructing the screen.
	public void OnHideTutorialDialog() {

		if (completedQueue > 0) {
			StartCoroutine(WaitAndCallOnHideTutorialDialog());
			return;
		}

		completedQueue++;

		// A line is complete! Either present another line or move to the next state.
		if (lineQueue.Count > 0) {
			// Wait a quarter second, then present the next line.
			DelayThenDo(.25f, () => {
				StartLine();	
			});	
		}
		else {
			// Next state. For some reason it takes a small delay here to prevent DialogManagerwindows from overlapping in the hierarchy.
			DelayThenDo(.5f, () => {
				NextState();	
			});
		}

		DelayThenDo(1, () => {
			completedQueue--;
		});
	}

	/// <summary>
	/// Clears the local save only; server progress is untouched.
	/// </summary>
	public static void ResetTutorialProgress() {
		PlayerPrefs.DeleteKey("tutorial_state");
		PlayerPrefs.Save();
		tutorialState = TutorialManager.TutorialState.None;
	}

	// Method name is confusing; actually this is invoked just when you press next on a line of dialog.
	public void OnTutorialObjectiveCompleted() {
		// Broadcasts a hide to every dialog handler, which includes this manager, so it advances
		// the tutorial.
		Debug.Log ("Tutorial objective complete! " + tutorialState);

		BroadcastToAllGameObjectsWithInterface<IDisplayTutorialDialogHandler>( (x, y) => {
			x.OnHideTutorialDialog();
		});
	}


	public enum TutorialState
	{
		None,

		Welcome,

		GoldGeneratorIntroduction,

		// BUILD / ATTACK
		GoToBuild,
		BuildFirstRoom,
		FirstValidate,
		ReturnToMain,

		EnemyAttacks,
		WatchAttack,
		RevengeAttack,
		SelectAmmo,
		FireAtCastle,

		// NEST / TRAIN
		SelectWhelp,
		DeployTroops,

		FinishAttack,
		AttackResult,

		// BUILD
		GoToBuildAgain,
		SelectWood,
		BuildFirstWalls,
		BuildNest,
		VerifyAgain,

		// TRAIN DRAGONS
		GoToTrain,
		TrainWhelps,

		// USERNAME
		SelectUsername,

		YoureDone,
		Done
	}



}
