/*
 * Registration screen: the input field keeps username, the register button broadcasts it to
 * register handlers, and login events move to the main view, show a failure dialog, or swap to a
 * connection-issues panel with a restart button.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class UIRegister : GameViewBehaviour, IGameLoginHandler, IUIGameViewHandler
{
	[HideInInspector] public string username;
	
	public Button registerButton;
	public GameObject register;
	public GameObject connectionIssues;

	/// <summary>
	/// Id returned by ShowDialogWindow, kept so that CloseDialog hides the same dialog.
	/// </summary>
	int dialogId;
	
	public void OnGameViewShown()
	{
		registerButton.interactable = true;
	}
	
	public void OnGameViewHidden()
	{
		
	}
	
	public void OnRegisterShow()
	{
		register.SetActive(true);
		connectionIssues.SetActive(false);
	}
	
	public void OnUserNameChanged(string name)
	{
		username = name;
	}
	
	public void OnRegisterClicked()
	{
		// Disabled so one tap sends one username. It is re-enabled when the failure dialog is
		// closed or the view shows again.
		registerButton.interactable = false;
		
		BroadcastToAllGameObjectsWithInterface<IGameRegisterHandler>(
			(x,y) => x.OnUsernameSelected(username)
		);
	}

	public void OnRegisterFailed(string message)
	{
		LoggingHelper.Logger.Log("register_failed", new Dictionary<string, object>() { { "message", message } } );
		
		// The server message is used as a localization key; the dialog's only button runs
		// CloseDialog.
		dialogId = ShowDialogWindow(GetLocalizedText(message), new List<DialogButton>() { new DialogButton(GetLocalizedText("start.register.fail.ok"), CloseDialog, true) }, false, null );
	}

	private void CloseDialog()
	{
		registerButton.interactable = true;
		HideDialogWindow(dialogId);
	}

	public void OnLoginDone ()
	{
		LoggingHelper.Logger.Log("register_done");
		
		RequestGameView(GameViewController.GameView.Main, GameViewController.GameViewChangeSource.UI);
	}

	public void OnServerNotAvailable()
	{
		// OnRegisterShow reverses this swap.
		register.SetActive(false);
		connectionIssues.SetActive(true);
	}
	
	public void OnRetryClicked()
	{
		SyncError.RestartGame();
	}
}
