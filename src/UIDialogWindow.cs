/*
 * Renders dialog requests: OnDialogWindowShown fills the label, activates one button slot per
 * requested button, shows the input field only when a callback is given and triggers a blur
 * snapshot. The window keeps its id so hide requests for other windows are ignored.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using System;
using System.Collections.Generic;

public class UIDialogWindow : GameViewBehaviour, IEventSystemHandler, IDialogWindowHandler {

    public Text label;
    public InputField field;
    public List<UIDialogButton> dialogButtons;
    public Button blur;

    private int windowID;
    private DialogButton.OnButtonPressed defaultAnswer;

    private Action<string> inputCallback;
    private bool cancellable;

    // Called by button defined in editor
    public void DefaultAnswer() {
        // Fired from the blur button; runs the button marked defaultAnswer only when the dialog
        // was opened as cancellable.
        if (cancellable) {
            defaultAnswer();
        }
    }

    public void OnDialogWindowShown(int windowID, string text, List<DialogButton> buttons, bool cancellable, Action<string> inputCallback) {
        this.windowID = windowID;
        animator.SetBool("showing", true);

        label.text = text;
        // Requested buttons beyond the available slots are dropped; with several default buttons
        // the last one wins.
        for (int i = 0; i < dialogButtons.Count; i++) {
            if (buttons.Count > i) {
                dialogButtons[i].gameObject.SetActive(true);

                dialogButtons[i].SetButton(buttons[i]);

                if (buttons[i].defaultAnswer) {
                    defaultAnswer = buttons[i].onButtonPressed;
                }
            } else {
                dialogButtons[i].gameObject.SetActive(false);
            }
        }

        blur.interactable = cancellable;
        this.cancellable = cancellable;

        this.inputCallback = inputCallback;
        field.gameObject.SetActive(inputCallback != null);

        // Take snapshot of game and put it in background blur
        BroadcastToAllGameObjectsWithInterface<ITakeBlurSnapshotHandler>((x, y) => {
            x.OnTakeBlurSnapshot();
        });

    }

    public void OnDialogWindowHidden(int windowID) {
        if (this.windowID == windowID) {
            animator.SetBool("showing", false);
        }
    }

    public void OnInputChanged(string content) {
        if (inputCallback != null) {
            inputCallback(content);
        }
    }

    public void OnInputEnd(string content) {
    }
}
