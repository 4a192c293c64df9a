/*
 * Holds the hinge joint that SnappingMovableObject creates to attach a room to its piece.
 */
using UnityEngine;

public class UnbreakableRoomToPieceJointController : MonoBehaviour
{
    public HingeJoint2D controlledJoint;
}
