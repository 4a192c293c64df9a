/*
 * On a view change, the old view's UI hides and the new one shows; each call names both views.
 */
using UnityEngine.EventSystems;

public interface IViewTransitionHandler : IEventSystemHandler {
	void OnHideViewUI(GameViewController.GameView view, GameViewController.GameView nextView, bool showTransitionUI);
	void OnDisplayNewUI(GameViewController.GameView view, GameViewController.GameView oldView, bool showTransitionUI);
}
