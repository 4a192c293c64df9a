using UnityEngine;

using System.Collections.Generic;

/// <summary>
/// Starts the game and owns the view changes: every RequestGameView ends here.
/// </summary>
public class GameViewController : GameViewBehaviour {

	public enum GameView {
		None,
		Start,
		Register,
		Main,
		Build,
		Validate,
		FindOpponent,
		Attack,
		ServerSyncError,
		ServerBlocks
	}

	public enum GameViewChangeSource {
		UI,
		System
	}

	private struct ViewRequest {
		public GameView view;
		public GameViewChangeSource source;
	}

	// Requests made while a change is being announced wait their turn, so every handler sees the
	// views in the order they were entered.
	private static Queue<ViewRequest> pendingRequests = new Queue<ViewRequest>();
	private static bool changing;

	void Start() {
		changing = false;
		pendingRequests.Clear();

		LoggingHelper.InitLogger();
		// Starts watching the player info for the labels.
		GameViewData.GetSingleton();
		ChangeGameView(GameView.Start, GameViewChangeSource.System);

		NetworkManager networkManager = NetworkManager.GetSingleton();
		if (networkManager != null) {
			networkManager.InitNetworking();
		}
	}

	public static void ChangeGameView(GameView view, GameViewChangeSource source) {
		pendingRequests.Enqueue(new ViewRequest() { view = view, source = source });
		if (changing) {
			return;
		}

		changing = true;
		try {
			while (pendingRequests.Count > 0) {
				ViewRequest request = pendingRequests.Dequeue();
				DoChangeGameView(RouteRequest(request.view), request.source);
			}
		} finally {
			changing = false;
		}
	}

	// A player who logged in without a name yet chooses one before entering the castle.
	private static GameView RouteRequest(GameView view) {
		if (view == GameView.Main && currentGameView == GameView.Start
		    && GameEditorSettings.NETWORKING_ENABLED && string.IsNullOrEmpty(StaticGameUtility.username)) {
			return GameView.Register;
		}
		return view;
	}

	private static void DoChangeGameView(GameView view, GameViewChangeSource source) {
		GameView oldView = currentGameView;
		if (view == oldView) {
			return;
		}

		bool showTransitionUI = source == GameViewChangeSource.UI;

		BroadcastToAllGameObjectsWithInterface<IViewTransitionHandler>((x, y) => {
			x.OnHideViewUI(oldView, view, showTransitionUI);
		});

		currentGameView = view;
		Debug.Log("Game view: " + oldView + " -> " + view);

		BroadcastToAllGameObjectsWithInterface<IViewTransitionHandler>((x, y) => {
			x.OnDisplayNewUI(view, oldView, showTransitionUI);
		});
		BroadcastToAllGameObjectsWithInterface<IGameViewChangedHandler>((x, y) => {
			x.OnGameViewChanged(oldView, view, source);
		});

		if (LoggingHelper.Logger != null) {
			LoggingHelper.Logger.LogView(view.ToString());
		}
	}
}
