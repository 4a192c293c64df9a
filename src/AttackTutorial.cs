using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Watches the tutorial's attack: counts the shots launched, and once the player has nothing left
/// to launch or drop and nothing is still flying or fighting, ends the fight (a retreat, which
/// AttackManager turns into a victory when a star was earned), so FinishAttack always completes.
/// </summary>
public class AttackTutorial : MonoBehaviour {

	// Quiet seconds before the tutorial fight is ended for the player.
	public float settleSeconds = 6f;

	public int shotsLaunched;

	private static AttackTutorial singleton;

	float lastActivityAt;
	AttackManager endedAttack;

	public static AttackTutorial GetSingleton() {
		if (singleton == null) {
			singleton = FindObjectOfType<AttackTutorial>();
		}
		if (singleton == null) {
			singleton = new GameObject("AttackTutorial").AddComponent<AttackTutorial>();
		}
		return singleton;
	}

	static bool InTutorialAttack() {
		return TutorialManager.tutorialState >= TutorialManager.TutorialState.SelectAmmo
			&& TutorialManager.tutorialState <= TutorialManager.TutorialState.FinishAttack;
	}

	public void AmmoLaunched() {
		lastActivityAt = Time.time;
		if (!InTutorialAttack()) {
			return;
		}
		shotsLaunched++;
		LoggingHelper.Logger.Log("tutorial_ammo_launched", new Dictionary<string, object> {
			{ "shots", shotsLaunched },
			{ "state", TutorialManager.tutorialState.ToString() }
		});
	}

	void Update() {
		if (TutorialManager.tutorialState != TutorialManager.TutorialState.FinishAttack
			|| GameViewBehaviour.currentGameView != GameViewController.GameView.Attack) {
			lastActivityAt = Time.time;
			return;
		}
		var inventory = AttackInventory.GetSingleton();
		int attacking = Target.GetTargetsWithAnyTag(Target.Team.Attacker, new List<Target.TargetTag> { Target.TargetTag.Troop, Target.TargetTag.Projectile }).Count;
		if (inventory == null || !inventory.IsDepleted() || attacking > 0) {
			lastActivityAt = Time.time;
			return;
		}
		if (Time.time - lastActivityAt < settleSeconds) {
			return;
		}
		var attackManager = FindObjectOfType<AttackManager>();
		if (attackManager != null && attackManager != endedAttack) {
			endedAttack = attackManager;
			attackManager.Retreat();
		}
	}
}
