/*
 * Receivers told of a game view change: old view, new view and its source.
 */
using UnityEngine.EventSystems;

public interface IGameViewChangedHandler : IEventSystemHandler {
	void OnGameViewChanged(GameViewController.GameView oldView, GameViewController.GameView newView, GameViewController.GameViewChangeSource source);
}
