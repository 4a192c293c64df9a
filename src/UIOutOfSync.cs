/*
 * Shows a blocking error screen when the game view switches to the server sync error view or the
 * server reports that it blocks the client, and decides what a tap on it does. OnGameViewChanged
 * and OnServerBlocks fill in the title and description and set the shared tapDestination and
 * tapTimer. Update counts the timer down on screen, and Continue acts on a tap only once the timer
 * has run out.
 */
using UnityEngine;
using UnityEngine.UI;
using networkConfig;

public class UIOutOfSync : GameViewBehaviour, IServerBlocksHandler, IGameViewChangedHandler
{
	public enum TapDestination
	{
		Nothing,
		Reconnect,
		Quit
	}
	
	public Text title;
	public Text description;
	public Text timeRemaining;
	
	TapDestination tapDestination = TapDestination.Nothing;
	float tapTimer = 0;
	
	void Update()
	{
		// The countdown only runs while the timeRemaining text is active and enabled, so the cases
		// that disable it also freeze tapTimer; 2.6 seconds left is passed to FormatTime as 3.
		if (timeRemaining.IsActive())
		{
			if (tapTimer > 0)
			{
				tapTimer -= Time.deltaTime;
				timeRemaining.text = FormatTime(Mathf.RoundToInt(tapTimer), false);
			}
			else
			{
				timeRemaining.text = GetLocalizedText("errors.tap_to_reconnect");
			}
		}
	}

	public void Continue()
	{
		// A tap before the timer runs out is ignored, and with destination Nothing, the state
		// before any error arrives, a tap does nothing.
		if (tapTimer > 0)
			return;
		
		switch (tapDestination)
		{
			case TapDestination.Reconnect:
				SyncError.RestartGame();
				break;
			case TapDestination.Quit:
				Application.Quit();
				break;
		}
	}

	public void OnGameViewChanged (GameViewController.GameView oldView, GameViewController.GameView newView, GameViewController.GameViewChangeSource source)
	{
		if (newView == GameViewController.GameView.ServerSyncError)
		{
			title.text = GetLocalizedText("errors.out_of_sync.title");
			description.text = GetLocalizedText("errors.out_of_sync.description");
			tapDestination = TapDestination.Reconnect;
			tapTimer = 0;
			timeRemaining.enabled = false;
		}
	}

	#region IServerBlocksHandler
	public void OnServerBlocks (MessageQueue.ServerBlocksReason reason)
	{
		switch (reason)
		{
			case MessageQueue.ServerBlocksReason.ClientTooOld:
				title.text = GetLocalizedText("errors.client_too_old.title");
				description.text = GetLocalizedText("errors.client_too_old.description");
				tapDestination = TapDestination.Quit;
				tapTimer = 0;
				timeRemaining.enabled = false;
				break;
			case MessageQueue.ServerBlocksReason.PlayerUnderAttack:
				title.text = GetLocalizedText("errors.player_under_attack.title");
				description.text = GetLocalizedText("errors.player_under_attack.description");
				tapDestination = TapDestination.Reconnect;
				// Reconnect is held off for as long as the server blocks a player under attack.
				tapTimer = NetworkConfig.blockInvalidationTime;
				timeRemaining.enabled = true;
				break;
		}
	}
	#endregion
}
