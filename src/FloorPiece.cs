using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A floor section of a building that passes the damage it receives on to its building.
/// </summary>
public class FloorPiece : DestroyablePiece
{
    BuildingPiece building;

    protected override void Start()
    {
        base.Start();
        // The building is looked up in Start, so hits that arrive before Start have no building to
        // go to.
        this.building = this.gameObject.GetComponentInParent<BuildingPiece> ();
    }

    /// <summary>
    /// This hides the base method and does not override it, so only callers typed as FloorPiece
    /// forward damage to the building.
    /// </summary>
    public void HitDamage(float damage, bool isStructural)
    {
        this.building.HitDamage(damage, isStructural);
    }

    public override List<ConnectionPoint> GetPoints ()
    {
        throw new System.NotSupportedException ();
    }

    protected override void OnCollisionEnter2D (Collision2D collision) {
    }

    protected override void OnDamageReceived(float damage) {
    }
}
