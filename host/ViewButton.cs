// Stands in for the scene's view buttons (the Main view's build button): a click requests its view.
using UnityEngine;

/// <summary>
/// A button's onClick calls Open, which asks the view controller for the view, as the
/// scene's build button does from Main.
/// </summary>
public class ViewButton : GameViewBehaviour {
    public GameViewController.GameView view;

    public void Open() {
        RequestGameView(view, GameViewController.GameViewChangeSource.UI);
    }
}
