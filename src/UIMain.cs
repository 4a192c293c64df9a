using System.Collections.Generic;
using UnityEngine;

/*
GameView that is shown when playing the main part of the game.
*/
public class UIMain : GameViewBehaviour, IEnterTutorialStateHandler, IUIGameViewHandler
{
	public List<GameObject> enableOnAwake;

	void Awake()
	{
		base.Awake();
		// Every listed object is switched on when this view wakes, so they can be left inactive in
		// the scene.
		foreach (GameObject go in enableOnAwake)
		{
			go.SetActive(true);
		}
	}

	public void OnGameViewShown()
	{
	}

	public void OnGameViewHidden()
	{
		//Write the data in a safe place when this is hidden so we don't lose anything..
		if (SaveGameStateManager.GetSingleton() != null)
		{
			SaveGameStateManager.GetSingleton().FlushChanges();
		}
	}

	public void ShowBattleLog()
	{
		BroadcastToAllGameObjectsWithInterface<IDisplayBattleLog>( delegate(IDisplayBattleLog x, bool y) { x.OnBattleLogShow(); });
	}

	public void OnEnterTutorialState(TutorialManager tutorialManager, TutorialManager.TutorialState newState)
	{
		// The build hint shows only in the two GoToBuild states and in Done.
		animator.SetBool("tutorial_show_build", newState == TutorialManager.TutorialState.GoToBuild || newState == TutorialManager.TutorialState.GoToBuildAgain || newState == TutorialManager.TutorialState.Done);
		// Attack and battle log hints rely on enum order: shown from ReturnToMain onward, except during
		// EnemyAttacks.
		animator.SetBool("tutorial_show_attack", newState != TutorialManager.TutorialState.EnemyAttacks && newState >= TutorialManager.TutorialState.ReturnToMain);
		animator.SetBool("tutorial_show_battlelog", newState != TutorialManager.TutorialState.EnemyAttacks && newState >= TutorialManager.TutorialState.ReturnToMain);
		animator.SetBool("tutorial_show_player_info", newState >= TutorialManager.TutorialState.Done);
	}
}
