using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A grid node where pieces meet. Every piece ending here is held by a hinge joint on this point,
/// watched by a BreakableHingeJointController; the point goes away with its last piece. In the
/// tutorial only one connection (a pair of grid points) may be drawn.
/// </summary>
public class ConnectionPoint : MonoBehaviour
{
    public List<ConstructionPiece> pieces = new List<ConstructionPiece>();

    static List<ConnectionPoint> allPoints = new List<ConnectionPoint>();

    static bool connectionRestricted = false;
    static Vector2 allowedStart;
    static Vector2 allowedEnd;

    void Awake()
    {
        allPoints.Add(this);
    }

    void OnDestroy()
    {
        allPoints.Remove(this);
    }

    public static void OnTutorialSetAllowedConnection(Vector2 start, Vector2 end)
    {
        connectionRestricted = true;
        allowedStart = start;
        allowedEnd = end;
    }

    public static void OnClearAllowedConnection()
    {
        connectionRestricted = false;
    }

    public static bool IsConnectionRestricted()
    {
        return connectionRestricted;
    }

    /// <summary>
    /// Either direction of the allowed segment is accepted; anything goes when nothing is set.
    /// </summary>
    public static bool IsConnectionAllowed(Vector2 start, Vector2 end)
    {
        if (!connectionRestricted) {
            return true;
        }
        return (IsSamePoint(start, allowedStart) && IsSamePoint(end, allowedEnd))
            || (IsSamePoint(start, allowedEnd) && IsSamePoint(end, allowedStart));
    }

    static bool IsSamePoint(Vector2 a, Vector2 b)
    {
        return Vector2.Distance(a, b) < 0.1f;
    }

    public static ConnectionPoint GetPointAt(Vector3 position)
    {
        foreach (ConnectionPoint point in allPoints) {
            if (point != null && IsSamePoint(point.transform.position, position)) {
                return point;
            }
        }
        return null;
    }

    /// <summary>
    /// The point at the position, or a new one under parent. A point carries a kinematic body for
    /// the joints to hang on.
    /// </summary>
    public static ConnectionPoint GetOrCreatePoint(Vector3 position, Transform parent)
    {
        ConnectionPoint point = GetPointAt(position);
        if (point != null) {
            return point;
        }
        GameObject go = new GameObject("ConnectionPoint");
        if (parent != null) {
            go.transform.SetParent(parent);
        }
        go.transform.position = position;
        Rigidbody2D body = go.AddComponent<Rigidbody2D>();
        body.isKinematic = true;
        return go.AddComponent<ConnectionPoint>();
    }

    public void AddPieceConnection(ConstructionPiece piece)
    {
        if (pieces.Contains(piece)) {
            return;
        }
        pieces.Add(piece);

        HingeJoint2D joint = gameObject.AddComponent<HingeJoint2D>();
        joint.connectedBody = piece.GetComponent<Rigidbody2D>();
        joint.anchor = Vector2.zero;

        BreakableHingeJointController controller = gameObject.AddComponent<BreakableHingeJointController>();
        controller.controlledJoint = joint;
        controller.breakForce = piece.hingeBreakForce;
    }

    /// <summary>
    /// Drops the piece and its joint; a point left with no piece is destroyed.
    /// </summary>
    public void RemovePieceConnection(ConstructionPiece piece)
    {
        pieces.Remove(piece);

        Rigidbody2D body = piece != null ? piece.GetComponent<Rigidbody2D>() : null;
        foreach (BreakableHingeJointController controller in GetComponents<BreakableHingeJointController>()) {
            if (controller.controlledJoint == null || controller.controlledJoint.connectedBody == body) {
                if (controller.controlledJoint != null) {
                    Destroy(controller.controlledJoint);
                }
                Destroy(controller);
            }
        }

        pieces.RemoveAll(x => x == null);
        if (pieces.Count == 0) {
            Destroy(gameObject);
        }
    }
}
