/*
 * Shows or hides a UI panel depending on whether the current game view is listed in
 * visibleInViews. Showing enables the child Graphics not marked DontEnableGraphicOnShowGameView,
 * sets the animator's showing flag and calls OnGameViewShown on this object's IUIGameViewHandler.
 * Hiding reverses the flag, calls OnGameViewHidden and disables those graphics two seconds later,
 * unless Show runs first.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using System;
using System.Collections;
using System.Collections.Generic;

public class UIGameView : GameViewBehaviour, IEventSystemHandler, IViewTransitionHandler {

    public List<GameViewController.GameView> visibleInViews;
    private bool showing;

    private bool confirmDisable;

    private void Start() {
        this.transform.localPosition = Vector3.zero;
    }

    // Called in UIGameViewTransitionCanvas
    public void OnHideViewUI(GameViewController.GameView view, GameViewController.GameView nextView, bool showTransitionUI) {
        // Hides whatever the view. OnDisplayNewUI shows the panel again if the new view is listed.
        Hide();

    }
    public void OnDisplayNewUI(GameViewController.GameView view, GameViewController.GameView oldView, bool showTransitionUI) {

        if (visibleInViews.Contains(view)) {
            if (!showing) {
                Show();
            }
        } else if (showing) {
            Hide();
        }
    }

    private void OnEnable() {
        // Always calls Show or Hide, so the graphics, the animator and the handlers match the
        // current view on enable.
        showing = visibleInViews.Contains(currentGameView);

        if (showing) {
            Show();
        } else {
            Hide();
        }
    }

    private void Show() {
        confirmDisable = false;
        foreach (Graphic g in GetComponentsInChildren<Graphic>(true)) {
            if (g.GetComponent<DontEnableGraphicOnShowGameView>() == null) {
                g.enabled = true;
            }
        }
        if (animator != null) {
            animator.SetBool("showing", true);
        }
        showing = true;

        ExecuteEvents.Execute<IUIGameViewHandler>(gameObject, null, (x, y) => {
            x.OnGameViewShown();
        });
    }

    private void Hide() {
        if (animator != null) {
            animator.SetBool("showing", false);
        }
        showing = false;

        ExecuteEvents.Execute<IUIGameViewHandler>(gameObject, null, (x, y) => {
            x.OnGameViewHidden();
        });

        StartCoroutine(DisableGraphics(2f));
    }

    private IEnumerator DisableGraphics(float t) {
        // confirmDisable works as a cancel flag. A Show during the wait clears it, so a quick hide
        // followed by a show leaves the graphics enabled.
        confirmDisable = true;
        yield return new WaitForSeconds(t);
        if (confirmDisable) {
            foreach (Graphic g in GetComponentsInChildren<Graphic>(true)) {
                if (g.GetComponent<DontEnableGraphicOnShowGameView>() == null) {
                    g.enabled = false;
                }
            }
        }
        confirmDisable = false;
    }
}
