using UnityEngine;

using System.Collections.Generic;

/// <summary>
/// Runs one game view's scene-level mode: the scene holds one per view that needs one
/// (BuildGUIView for Build, AttackGUIView for Attack, a plain one for Main).
/// </summary>
public class GUIViewController : GameViewBehaviour, IViewTransitionHandler {

	public enum ViewMode {
		NONE,
		BUILDING,   // Main: rooms build and troops train
		BUILD,      // Build: pieces are drawn and deleted
		ATTACK
	}

	// The view this controller runs in.
	public GameViewController.GameView view = GameViewController.GameView.Main;

	private static List<GUIViewController> controllers = new List<GUIViewController>();

	public ViewMode currentViewMode {
		get { return GetViewMode(currentGameView); }
	}

	// PlayerPrefs keys of the camera position kept for this view.
	public string cameraXPosPref {
		get { return "camera_x_pos_" + view; }
	}
	public string cameraYPosPref {
		get { return "camera_y_pos_" + view; }
	}

	public static ViewMode GetViewMode(GameViewController.GameView gameView) {
		switch (gameView) {
		case GameViewController.GameView.Main:
			return ViewMode.BUILDING;
		case GameViewController.GameView.Build:
			return ViewMode.BUILD;
		case GameViewController.GameView.Attack:
			return ViewMode.ATTACK;
		default:
			return ViewMode.NONE;
		}
	}

	// The controller of the current view, else any; one is made when the scene holds none.
	public static GUIViewController GetSingleton() {
		controllers.RemoveAll(x => x == null);
		GUIViewController any = null;
		foreach (GUIViewController controller in controllers) {
			if (controller.view == currentGameView) {
				return controller;
			}
			any = controller;
		}
		if (any == null) {
			any = new GameObject("GUIViewController").AddComponent<GUIViewController>();
		}
		return any;
	}

	protected override void Awake() {
		base.Awake();
		if (!controllers.Contains(this)) {
			controllers.Add(this);
		}
	}

	protected override void OnDestroy() {
		base.OnDestroy();
		controllers.Remove(this);
	}

	// Runs when the scene starts and again each time its view is entered.
	protected virtual void Start() {
	}

	// Runs when its view is left.
	protected virtual void OnLeaveView() {
	}

	public void ToMain() {
		RequestGameView(GameViewController.GameView.Main, GameViewController.GameViewChangeSource.UI);
	}

	public void OnHideViewUI(GameViewController.GameView oldView, GameViewController.GameView nextView, bool showTransitionUI) {
		if (oldView == view) {
			OnLeaveView();
		}
	}

	public void OnDisplayNewUI(GameViewController.GameView newView, GameViewController.GameView oldView, bool showTransitionUI) {
		if (newView == view) {
			Start();
		}
	}
}
