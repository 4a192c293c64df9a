// Stands in for the scene's per-view objects that the view transition switches in and out (the attack's AttackManager).
using UnityEngine;

/// <summary>
/// Makes a fresh copy of its prefab each time its view opens and removes it when the view
/// closes, so a one-shot object such as AttackManager (its Start reads the target castle, its
/// battle ends once) starts anew with every attack.
/// </summary>
public class ViewSpawner : MonoBehaviour, IViewTransitionHandler {
    public GameViewController.GameView view;
    public GameObject prefab;

    public GameObject current { get; private set; }

    public void OnHideViewUI(GameViewController.GameView oldView, GameViewController.GameView nextView, bool showTransitionUI) {
        if (oldView == view && nextView != view && current != null) {
            Destroy(current);
            current = null;
        }
    }

    public void OnDisplayNewUI(GameViewController.GameView newView, GameViewController.GameView oldView, bool showTransitionUI) {
        if (newView == view && current == null && prefab != null) {
            current = (GameObject)Instantiate(prefab);
            current.transform.SetParent(transform, false);
        }
    }
}
