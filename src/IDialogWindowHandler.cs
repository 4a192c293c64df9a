/*
 * Dialog windows shown by ID with text, buttons, cancellability and an input callback, and hidden
 * by ID.
 */
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public interface IDialogWindowHandler : IEventSystemHandler {
	void OnDialogWindowShown(int windowID, string text, List<DialogButton> buttons, bool cancellable, Action<string> inputCallback);
	void OnDialogWindowHidden(int windowID);
}
