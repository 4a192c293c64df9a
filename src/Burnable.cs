using UnityEngine;

/// <summary>
/// Lets a room or piece burn: once lit it takes damagePerTick of its endurance every tick for a
/// number of ticks, then goes out. Lighting it again while it burns restarts the fire.
/// </summary>
public class Burnable : MonoBehaviour {

    public float tickSeconds = 0.5f;
    public int ticks = 10;

    // Shown while burning, if set.
    public GameObject fireEffect;

    DestroyablePiece piece;
    float damagePerTick;
    int ticksLeft;
    float nextTickAt;

    void Awake() {
        // A floor burns for its room.
        piece = GetComponent<DestroyablePiece>();
        if (piece is FloorPiece) {
            piece = piece.gameObject.GetComponentInParent<BuildingPiece>();
        }
        if (fireEffect != null) {
            fireEffect.SetActive(false);
        }
    }

    /// <summary>
    /// damagePerTick is a fraction of the piece's endurance, e.g. 0.06 takes 6 percent a tick.
    /// </summary>
    public void StartBurning(float damagePerTick) {
        this.damagePerTick = ticksLeft > 0 ? Mathf.Max(this.damagePerTick, damagePerTick) : damagePerTick;
        ticksLeft = ticks;
        nextTickAt = Time.time + tickSeconds;
        if (fireEffect != null) {
            fireEffect.SetActive(true);
        }
    }

    void Update() {
        if (ticksLeft <= 0 || Time.time < nextTickAt) {
            return;
        }
        nextTickAt = Time.time + tickSeconds;
        ticksLeft--;
        if (piece != null) {
            float damage = AttackTutorial.LimitDamage(piece, damagePerTick * piece.forceToEndure);
            if (damage > 0) {
                piece.HitDamage(damage, false);
            }
        }
        if (ticksLeft <= 0 && fireEffect != null) {
            fireEffect.SetActive(false);
        }
    }
}
