/// <summary>
/// One button of a dialog window: its label, what it does, and whether the blur answers with it.
/// </summary>
public class DialogButton {
	public delegate void OnButtonPressed();

	public string text;
	public OnButtonPressed onButtonPressed;
	public bool defaultAnswer;

	public DialogButton(string text, OnButtonPressed onButtonPressed, bool defaultAnswer) {
		this.text = text;
		this.onButtonPressed = onButtonPressed;
		this.defaultAnswer = defaultAnswer;
	}
}
