using UnityEngine;

/// <summary>
/// Watches one hinge joint of a connection point. Its stress level is the load the joint carries
/// over its break force: half the weight of the piece it holds and of the rooms standing on that
/// piece, counted fully for a level piece (which bends) and a fifth for an upright one (which only
/// presses). In an attack a joint loaded past its break force breaks.
/// </summary>
public class BreakableHingeJointController : MonoBehaviour
{
    public HingeJoint2D controlledJoint;
    public float breakForce;
    public float stressLevel;

    void FixedUpdate()
    {
        stressLevel = ComputeStressLevel();

        if (stressLevel > 1f && GameViewBehaviour.currentGameView == GameViewController.GameView.Attack
            && controlledJoint != null && controlledJoint.connectedBody != null && !controlledJoint.connectedBody.isKinematic) {
            Destroy(controlledJoint);
            controlledJoint = null;
            Destroy(this);
        }
    }

    public float ComputeStressLevel()
    {
        if (controlledJoint == null || controlledJoint.connectedBody == null || breakForce <= 0f) {
            return 0f;
        }
        Rigidbody2D body = controlledJoint.connectedBody;
        float gravity = Mathf.Abs(Physics2D.gravity.y);
        float load = body.mass * gravity * 0.5f;

        ConstructionPiece piece = body.GetComponent<ConstructionPiece>();
        float bending = 1f;
        if (piece != null) {
            bending = Mathf.Abs(Mathf.Sin(piece.transform.eulerAngles.z * Mathf.Deg2Rad));
            foreach (SnappingMovableObject room in FindObjectsOfType<SnappingMovableObject>()) {
                if (room.connectedPiece == piece) {
                    Rigidbody2D roomBody = room.GetComponent<Rigidbody2D>();
                    if (roomBody != null) {
                        load += roomBody.mass * gravity * 0.5f;
                    }
                }
            }
        }
        return load * (0.2f + 0.8f * bending) / breakForce;
    }
}
