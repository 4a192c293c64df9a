/*
 * A piece that takes no damage, ignores deletion and destruction, has no connection points and
 * matches no targeting tag.
 */
using UnityEngine;
using System.Collections.Generic;

public class GroundPiece : DestroyablePiece
{
    protected override void DestroyPiece()
    {
    }

    protected override void OnCollisionEnter2D (Collision2D collision) {
    }

    public override void HitDamage(float damage, bool isStructural)
    {
    }

    public override void DoDeletePiece()
    {
    }

    public override List<ConnectionPoint> GetPoints ()
    {
        return new List<ConnectionPoint>();
    }

    protected override void OnDamageReceived(float damage) {
    }

    public override bool HasAnyTargetingTag(params Target.TargetTag[] tags) {
        return false;
    }

    public override bool HasAllTargetingTags(params Target.TargetTag[] tags) {
        return false;
    }
}
