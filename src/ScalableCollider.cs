/*
 * Stretches a 3D and/or 2D box collider along y in proportion to a length factor, relative to the
 * height the collider had at Awake.
 */
using UnityEngine;

public class ScalableCollider : GameViewBehaviour
{
    public BoxCollider collider;
    public BoxCollider2D collider2D;

    float initialLength;

    void Awake()
    {
        base.Awake();

        if (this.collider != null)
        {
            initialLength = collider.size.y;
        }
        // If both colliders are set, the 2D height wins because it is read last.
        if (this.collider2D != null)
        {
            initialLength = collider2D.size.y;
        }
    }
    
    public void SetLength(float length)
    {
        if (this.collider != null)
        {
            var size = collider.size;
            // Length is a multiplier: an initial height of 1 and a length of 4 give a height of 4.
            size.y = length * initialLength;
            collider.size = size;
        }
        if (this.collider2D != null)
        {
            var size = collider2D.size;
            size.y = length * initialLength;
            collider2D.size = size;
        }
    }
}
