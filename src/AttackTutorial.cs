using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Watches the tutorial's attacks: while the player throws the tutorial's stones (and while the
/// enemy's cinematic attack runs) a room is never brought below a quarter of its health, so the
/// castle is left for the troops to finish; and it counts and logs the tutorial's shots.
/// </summary>
public class AttackTutorial : MonoBehaviour {

    public int shotsLaunched;

    private static AttackTutorial singleton;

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

    /// <summary>
    /// The damage a piece may take now: during the tutorial's first attack and its cinematic, only
    /// down to a quarter of its endurance, as DestroyablePiece does for impacts.
    /// </summary>
    public static float LimitDamage(DestroyablePiece piece, float damage) {
        if (!AttackManager.tutorialFirstAttack && !AttackManager.tutorialCinematic) {
            return damage;
        }
        return Mathf.Max(0, Mathf.Min(damage, piece.forceToEndure * 0.75f - piece.forceTaken));
    }

    public void AmmoLaunched() {
        if (!InTutorialAttack()) {
            return;
        }
        shotsLaunched++;
        if (LoggingHelper.Logger == null) {
            return;
        }
        LoggingHelper.Logger.Log("tutorial_ammo_launched", new Dictionary<string, object> {
            { "shots", shotsLaunched },
            { "state", TutorialManager.tutorialState.ToString() }
        });
    }
}
