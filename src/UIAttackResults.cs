/*
 * Fills the attack results screen when an attack ends. It picks the loot victory panel, the
 * no-loot victory panel or the defeat panel, shows raided gold and mana, and sets animator flags
 * for the outcome and the stars. TutorialContinue lets this screen complete the tutorial objective
 * during the AttackResult state.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIAttackResults : GameViewBehaviour, IAttackHandler {

	public Text resultLabel;

	public Text descriptionLabel;

	public GameObject victoryLootDialog;
	public GameObject lostLootDialog;
	public GameObject victoryNoLootDialog;

	public Text coinCount;
	public Text manaCount;

	private int stars;

	public void OnAttackStarted(AttackManager attackManager) {
		
	}
	
	public void OnAttackEnded(AttackManager attackManager, bool victory) {

		victoryNoLootDialog.SetActive(false);
		victoryLootDialog.SetActive(false);

		if (victory) {
			// A win with no gold and no mana shows the no-loot panel. Any nonzero amount shows the
			// loot panel with both counts.
			if (attackManager.raidedGold == 0 && attackManager.raidedMana == 0) {
				victoryNoLootDialog.SetActive(true);
			}
			else {
				victoryLootDialog.SetActive(true);

				coinCount.text = attackManager.raidedGold.ToString();
				manaCount.text = attackManager.raidedMana.ToString();
			}
		}

		lostLootDialog.SetActive(!victory);

		animator.SetBool("victory", victory);
		animator.SetBool("defeat", !victory);


		resultLabel.text = (victory) ? GetLocalizedText("attack_results.victory") : GetLocalizedText("attack_results.defeat");

		descriptionLabel.text = "";

	}

	public void OnStarAchieved(int stars) {
		this.stars = stars;
		// Stars map to cumulative flags: 2 stars sets only silver, and 3 or more sets both silver
		// and gold.
		animator.SetBool("silver", stars >= 2);
		animator.SetBool("gold", stars >= 3);
	}

	public void TutorialContinue() {
		if (TutorialManager.tutorialState == TutorialManager.TutorialState.AttackResult) {
			BroadcastToAllGameObjectsWithInterface<ICompleteTutorialObjectiveHandler> ((x, y) => {
				x.OnTutorialObjectiveCompleted();
			});
		}
	}
}
