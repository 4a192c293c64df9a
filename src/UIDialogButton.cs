using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One button slot of the dialog window: shows a DialogButton's text and runs its action.
/// </summary>
public class UIDialogButton : MonoBehaviour {

	public Text label;
	public Button button;

	private DialogButton dialogButton;

	void Awake() {
		if (button == null) {
			button = GetComponent<Button>();
		}
		if (label == null) {
			label = GetComponentInChildren<Text>();
		}
	}

	public void SetButton(DialogButton dialogButton) {
		this.dialogButton = dialogButton;
		label.text = dialogButton.text;
		button.onClick.RemoveAllListeners();
		button.onClick.AddListener(Pressed);
	}

	private void Pressed() {
		if (dialogButton != null && dialogButton.onButtonPressed != null) {
			dialogButton.onButtonPressed();
		}
	}
}
