/*
 * Holds a structural beam or plank. It keeps a static registry of live pieces and measures stress
 * from the breakable hinge controllers on its two connection points. It passes length, rotation,
 * damage and roof status to its PieceModelPlacer for display. Init applies level settings, then
 * SetLength resizes every ScalableCollider child and has the placer pick and stretch a model.
 * Damage builds up in the DestroyablePiece base, and HitDamage then forwards the remaining health
 * so the placer can swap in the damaged model. Deleting a piece tells the inventory first,
 * detaches it from both connection points, then destroys it.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;

#region Piece ConstructionObjects
/// <summary>
/// This is the controller for a Construction Piece. Construction Pieces are Planks and Beams and any other pieces that affect the structure of a house.
/// Every Construction Piece has a BoxCollider used for its connections, and a Breakable Joint controller that controls when it will break,
/// as well as a ConnectionPoint at either end used to attach pieces.
///
/// All Construction Pieces register themselves into a list(allPieces), and unregister them when they're destroyed.
/// </summary>
public class ConstructionPiece : DestroyablePiece, ConstructionPieceBase
{
    /// <summary>
    /// Material kind; PieceModelPlacer also uses it as one level of its stretched-mesh cache key.
    /// </summary>
    public enum PieceType { WOOD = 0, STONE = 1, STEEL = 2, ROPE = 3}

    public BoxCollider2D pieceCollider;

    public float hingeBreakForce;
    public float hingeBreakAngle;
    public float hingeMotorTorque;
    public ConnectionPoint startPoint;
    public ConnectionPoint endPoint;
    public PieceType type;

    public int pieceLevel = 1;

    /// <summary>
    /// Shared by every ConstructionPiece: entries are added in Awake and removed in OnDestroy, so
    /// it holds only pieces still alive.
    /// </summary>
    static List<ConstructionPiece> allPieces = new List<ConstructionPiece>();
    public int buildingCost;
    public int materialMultiplier;
    public int upgradeMaterialMultiplier;
    public PieceModelPlacer placer;

    public ConnectionPoint GetStartPoint()
    {
        return this.startPoint;
    }

    public ConnectionPoint GetEndPoint()
    {
        return this.endPoint;
    }

    /// <summary>
    /// Returns a copy, so callers can destroy pieces while walking the result without changing the
    /// list they iterate.
    /// </summary>
    public static List<ConstructionPiece> GetAllPieces()
    {
        List<ConstructionPiece> list = new List<ConstructionPiece> ();

        for (int i = 0; i < ConstructionPiece.allPieces.Count; i++)
        {
            list.Add (ConstructionPiece.allPieces [i]);
        }

        return list;
    }

    public bool isRoof = false;

    [HideInInspector]
    public float maxStressGained;
    [HideInInspector]
    public bool onlyVertical;

    void Awake()
    {
        base.Awake ();

        ConstructionPiece.allPieces.Add (this);
    }

    void OnDestroy()
    {
        base.OnDestroy ();
        ConstructionPiece.allPieces.Remove (this);
    }

    protected override void Start()
    {
        base.Start();
    }

    /// <summary>
    /// Level settings are applied before SetLength, which re-runs the placer with the current
    /// pieceLength. Levels above 1 also show the level number in a TextMesh, reusing one found
    /// among the children or creating one 1.05 units in front of the piece.
    /// </summary>
    public void Init()
    {
        PieceConfigurations.SetConfigs(this, this.pieceLevel);
        this.SetLength(this.pieceLength);

        if (pieceLevel > 1) {
            var textMesh = GetComponentInChildren<TextMesh>();

            if (textMesh == null) {
                var textMeshGo = new GameObject();
                textMeshGo.transform.SetParent(transform);
                textMeshGo.transform.localPosition = new Vector3(0, 0, -1.05f);
                textMesh = textMeshGo.AddComponent<TextMesh>();
                textMesh.characterSize = 0.2f;
                textMesh.fontSize = 50;
                textMesh.anchor = TextAnchor.MiddleCenter;
            }
                
            textMesh.text = pieceLevel.ToString();
        }
    }

    /// <summary>
    /// Pieces at an angle of 0 or 180 never become roofs. Otherwise a box 0.6 times the collider
    /// size is cast upward from half a unit above the piece for 1000 units on the Pieces and Rooms
    /// layers. If nothing but the piece itself is hit, it is renamed Roof and the placer shows its
    /// roof model.
    /// </summary>
    public void CheckAndMaybeConvertToRoof()
    {
        if (Helper.IsClose(transform.eulerAngles.z, 0) || Helper.IsClose(transform.eulerAngles.z, 180))
        {
            return;
        }

        int mask = (1 << LayerMask.NameToLayer("Pieces")) | (1 << LayerMask.NameToLayer("Rooms"));
        bool empty = true;
        foreach (var hit in Physics2D.BoxCastAll(transform.position + new Vector3(0, 0.5f), pieceCollider.size * 0.6f, transform.eulerAngles.z, Vector2.up, 1000, mask))
        {
            if (hit.collider.gameObject == gameObject || hit.collider.gameObject == null)
            {
                continue;
            }

            empty = false;
            break;
        }

        if (empty)
        {
            isRoof = empty;
            gameObject.name = "Roof";
            this.placer.SetAsRoof();
        }
    }

    protected override void Update()
    {
        base.Update();
    }

    public void ShowStressLevel(float stressLevel)
    {
        GameViewBehaviour.BroadcastToAllGameObjectsWithInterface<IShowWeakPointHandler>((x, y) => x.OnShowWeakPoint(this, stressLevel));
    }

    /// <summary>
    /// Takes the highest stressLevel among hinge controllers on both points whose joint is attached
    /// to this piece's Rigidbody2D; controllers on a shared point that hold other pieces are
    /// skipped. For example, values of 0.3 and 0.7 at the start and 0.4 at the end give 0.7, which
    /// is above 0.5 and plays the creaking sound.
    /// </summary>
    public float GetStressLevel()
    {
        float result = 0f;
        if (this.startPoint != null)
        {
            BreakableHingeJointController[] startControllers = this.startPoint.GetComponents<BreakableHingeJointController> ();

            for (int i = 0; i < startControllers.Length; i++)
            {
                if (startControllers [i].controlledJoint.connectedBody == GetComponent<Rigidbody2D>() && startControllers [i].stressLevel > result)
                {
                    result = startControllers [i].stressLevel;
                }
            }
        }
        if (this.endPoint != null)
        {
            BreakableHingeJointController[] endControllers = this.endPoint.GetComponents<BreakableHingeJointController> ();

            for (int j = 0; j < endControllers.Length; j++)
            {
                if (endControllers [j].controlledJoint.connectedBody == GetComponent<Rigidbody2D> () && endControllers [j].stressLevel > result)
                {
                    result = endControllers [j].stressLevel;
                }
            }
        }

        if (result > 0.5f)
        {
            GameViewBehaviour.PlayWorldSoundEvent("construction.creaking", transform.position, 1.0f);
        }

        return result;
    }

    protected override void DoOnMouseDown()
    {
        base.DoOnMouseDown ();
    }

    public override void DoDeletePiece()
    {
        DoDeletePiece(true);
    }

    /// <summary>
    /// Does nothing until the tutorial has reached Done; the deletion is logged with type and level
    /// before removal.
    /// </summary>
    public void DoDeletePiece(bool addToMaterial)
    {
        if (TutorialManager.tutorialState != TutorialManager.TutorialState.Done)
        {
            return;
        }

        LoggingHelper.Logger.Log("piece_delete", new Dictionary<string,object>()
            { {"type", this.type},
                {"level", this.pieceLevel}
            }); 

        RemovePiece(addToMaterial);
    }

    /// <summary>
    /// The inventory is told first, while the piece is still whole. The piece is then dropped from
    /// both points' piece lists, and DestroyPiece also removes its connection from each point.
    /// </summary>
    private void RemovePiece(bool addToMaterial)
    {
        ConstructionInventory.GetSingleton ().PieceRemoved (this, addToMaterial);

        this.startPoint.pieces.Remove (this);
        this.endPoint.pieces.Remove (this);
        
        DestroyPiece ();
    }

    protected override void DestroyPiece ()
    {
        if (this.startPoint != null)
        {
            this.startPoint.RemovePieceConnection (this);
        }
        if (this.endPoint != null)
        {
            this.endPoint.RemovePieceConnection (this);
        }
        base.DestroyPiece ();
    }

    /// <summary>
    /// List.Remove drops only the first null, so a piece lacking one end point returns just the
    /// other.
    /// </summary>
    public override List<ConnectionPoint> GetPoints ()
    {
        List<ConnectionPoint> list = new List<ConnectionPoint> ();
        list.Add (this.startPoint);
        list.Add (this.endPoint);
        list.Remove (null);
        return list;
    }

    public override void HitDamage (float damage, bool isStructural)
    {
        base.HitDamage (damage, isStructural);
        // Passes forceToEndure as the maximum and what is left of it as current health. With
        // forceToEndure 10 and forceTaken 6 the ratio is 0.4, below the placer's 0.5 line, so the
        // damaged model shows.
        this.placer.UpdateDamage(this.forceToEndure, this.forceToEndure - this.forceTaken);
    }

    protected override void OnCollisionEnter2D (Collision2D collision)
    {
        base.OnCollisionEnter2D (collision);
    }

    public float pieceLength;

    /// <summary>
    /// Every ScalableCollider in the children is resized before placer.Init picks the model for the
    /// new length.
    /// </summary>
    public void SetLength(float length)
    {
        this.pieceLength = length;

        foreach (var scaleable in GetComponentsInChildren<ScalableCollider>())
        {
            scaleable.SetLength(length);
        }

        placer.Init(length);
    }

    /// <summary>
    /// The model gets an extra 180-degree turn when the angle lies between 90 and 270, so its z
    /// becomes angle minus 180. An angle of 120 gives the placer -60, while 45 leaves it at 45.
    /// </summary>
    public void SetRotation(float angle)
    {
        this.transform.eulerAngles = new Vector3(0, 0, angle);

        var placerRotation = placer.transform.eulerAngles;
        if (angle > 90f && angle < 270f)
        {
            placerRotation.z = 180;
        }
        else
        {
            placerRotation.z = 0;
        }

        placer.transform.eulerAngles = this.transform.eulerAngles - placerRotation;
    }

    protected override void OnDamageReceived(float damage) {
    }
}
#endregion
