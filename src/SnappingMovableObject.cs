/*
 * Keeps a room attached to something below it. While the room is dragged, any joint to a previous
 * floor is removed. A box is then cast downward to find the nearest supporting piece, and the
 * room's own IsValidPosition decides placedToAFloor. When the move ends, the same search runs and,
 * on a hit, pins the room to that piece with a hinge whose angle limits are both zero. The
 * connected piece doubles as the validity test, and rooms without one retry whenever any
 * construction piece is placed.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// This is a Controller script for a room, ensuring it is placed above a floor piece while in Building Mode.
/// </summary>
[RequireComponent(typeof(BuildingPiece))]
public class SnappingMovableObject : MovableObject, IPiecePlacedHandler, IPreValidatedObject, IEnterTutorialStateHandler
{
    public DestroyablePiece connectedPiece;

    public UnbreakableRoomToPieceJointController jointController;
    private BuildingPiece room;
    private int layerMask;

    protected override void OnStart()
    {
        // Rooms can rest on construction pieces or on the ground.
        layerMask = (1 << LayerMask.NameToLayer("Pieces")) | (1 << LayerMask.NameToLayer("Ground"));
        this.room = GetComponent<BuildingPiece>();
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();

        if (this == null) return;

        // The tint is clear once building has started or finished, and cyan while the room is only
        // planned.
        if (room.buildingStartedTimestamp > 0d || room.isBuilt)
        {
            ColorizeObject (new Color (1, 1, 1, 0));
        } else
        {
            ColorizeObject(new Color (0, 1, 1, 1));
        }
    }

	public override void UpdateObjectPos ()
	{
        // The old connection is torn down first, so the room is not held by a joint to its
        // previous floor while moving.
        this.connectedPiece = null;

        if (this.jointController != null)
        {
            GameObject.Destroy(this.jointController.controlledJoint);
            GameObject.Destroy(this.jointController);
            this.jointController = null;
        }
        
        base.UpdateObjectPos ();

        if (moving)
        {
            var closest = Mathf.Infinity;
            DestroyablePiece closestPiece = null;
            var collider = room.buildModeCollider;
            //these are the size of the built in size, expand it a bit, gets scaled afterwards with the transform.
            var len = collider.size.y / 2 - collider.offset.y + 0.5f;
            // The cast reaches from the room's position past the bottom of its collider: with
            // size.y 4 and offset.y 0.5 it goes 2 - 0.5 + 0.5 = 2 units.
            var hits = Physics2D.BoxCastAll(transform.position, Vector2.one, 0, Vector2.down, len, layerMask);
            foreach (var hit in hits)
            {
                var distance = Vector2.Distance(transform.position, hit.point);
                if (distance < closest)
                {
                    var piece = hit.collider.gameObject.GetComponent<DestroyablePiece>();
                    if (piece != null)
                    {
                        var con = hit.collider.gameObject.GetComponent<ConstructionPiece>();
                        if (con != null)
                        {
                            // Construction pieces qualify only within half a degree of 90 or 270;
                            // other destroyable pieces count at any angle.
                            if (Mathf.Abs(hit.collider.gameObject.transform.rotation.eulerAngles.z - 270) > 0.5f
                                && Mathf.Abs(hit.collider.gameObject.transform.rotation.eulerAngles.z - 90) > 0.5f)
                            {
                                continue;
                            }
                        }
                        closestPiece = piece;
                        closest = distance;
                    }
                }
            }

            // A piece below is required, but the room's IsValidPosition makes the final call.
            if (closestPiece != null)
            {
                this.room.placedToAFloor = this.room.IsValidPosition();
            }
            else
            {
                this.room.placedToAFloor = false;
            }
        }
    }

    public override void MoveDone() {
        base.MoveDone();
        
        if (this == null) return;

        var closest = Mathf.Infinity;
        DestroyablePiece closestPiece = null;
        var collider = room.buildModeCollider;
        //these are the size of the built in size, expand it a bit, gets scaled afterwards with the transform.
        var len = collider.size.y / 2 - collider.offset.y + 0.5f;
        var hits = Physics2D.BoxCastAll(transform.position, Vector2.one, 0, Vector2.down, len, layerMask);
        foreach (var hit in hits)
        {
            var distance = Vector2.Distance(transform.position, hit.point);
            if (distance < closest)
            {
                var piece = hit.collider.gameObject.GetComponent<DestroyablePiece>();
                if (piece != null)
                {
                    var con = hit.collider.gameObject.GetComponent<ConstructionPiece>();
                    if (con != null)
                    {
                        if (Mathf.Abs(hit.collider.gameObject.transform.rotation.eulerAngles.z - 270) > 0.5f
                            && Mathf.Abs(hit.collider.gameObject.transform.rotation.eulerAngles.z - 90) > 0.5f)
                        {
                            continue;
                        }
                    }
                    closestPiece = piece;
                    closest = distance;
                }
            }
        }

        // Here a found piece marks the room placed without consulting IsValidPosition.
        if (closestPiece != null)
        {
            connectedPiece = closestPiece;
            closestPiece = null;

            // Zero-width angle limits stop the hinge from rotating, holding the room at a fixed
            // angle to the piece.
            JointAngleLimits2D limits;
            limits = new JointAngleLimits2D ();
            limits.min = 0f;
            limits.max = 0f;
            this.jointController = this.gameObject.AddComponent<UnbreakableRoomToPieceJointController> ();
            this.jointController.controlledJoint = this.gameObject.AddComponent<HingeJoint2D>();
            this.jointController.controlledJoint.connectedBody = this.connectedPiece.GetComponent<Rigidbody2D> ();
            this.jointController.controlledJoint.limits = limits;
            this.jointController.controlledJoint.useLimits = true;
            // The anchor is the difference between the two world positions.
            var pos = this.connectedPiece.transform.position - this.transform.position;
            this.jointController.controlledJoint.anchor = new Vector2(pos.x, pos.y);
            this.room.placedToAFloor = true;
        }
        else
        {
            this.room.placedToAFloor = false;
        }
    }

    /// <summary>
    /// Valid only while joined to a piece by MoveDone.
    /// </summary>
    public bool IsValid()
    {
        return this.connectedPiece != null;
    }

    /// <summary>
    /// Rooms still without a piece re-run the search and join on each placement, so a room placed
    /// before its floor attaches once the floor arrives.
    /// </summary>
    public void OnPiecePlaced(ConstructionPiece piece) {
        if (this.connectedPiece == null){
            this.UpdateObjectPos();
            this.MoveDone();
        }
    }

    public void OnEnterTutorialState(TutorialManager tutorialManager, TutorialManager.TutorialState newState) {
        // Keep the buildings immovable while the tutorial is running, and movable once it is done.
        this.movable = newState == TutorialManager.TutorialState.Done;
    }
}
