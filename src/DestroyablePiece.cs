/*
 * Base for pieces that take damage. Impacts and hits add to forceTaken, and once it exceeds
 * forceToEndure the piece spawns rubble and plays its crash sound where those are set, then
 * destroys itself. This check runs every FixedUpdate and again right after each HitDamage. The
 * class also keeps a static registry of live pieces, deletes a piece on double click in the build
 * view, and presents every piece to targeting as a defender wall.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class DestroyablePiece : InputObject, ITargetHandler
{
    public GameObject crashEffect;

    public string id;

	public float forceTaken;
	public float forceToEndure = 10f;
	public float minForceToCount = 0.1f;

    /// <summary>
    /// The first flag caps collision damage so forceTaken stops at 75% of forceToEndure; the second
    /// ignores collision damage altogether. Neither affects HitDamage.
    /// </summary>
    protected bool tutorialCantGoBelow25PercentHealth = false;
    protected bool tutorialCantTakeStructuralDamage = false;

    public string damagedSoundKey;
    public string crashSoundKey;

    /// <summary>
    /// Separate from ConstructionPiece's own registry; it holds every live instance of any
    /// subclass.
    /// </summary>
    static List<DestroyablePiece> allPieces = new List<DestroyablePiece>();

    protected abstract void OnDamageReceived(float damage);

    protected void Awake()
    {
        base.Awake();

        DestroyablePiece.allPieces.Add(this);
    }

    protected void OnDestroy()
    {
        base.OnDestroy();
        DestroyablePiece.allPieces.Remove(this);
    }

    public static List<DestroyablePiece> GetAllPieces()
    {
        List<DestroyablePiece> list = new List<DestroyablePiece>();

        for (int i = 0; i < DestroyablePiece.allPieces.Count; i++)
        {
            list.Add(DestroyablePiece.allPieces[i]);
        }

        return list;
    }

    /// <summary>
    /// An empty id gets a fresh GUID; a null id stays null.
    /// </summary>
    protected virtual  void Start()
    {
        if (id != null && id.Length == 0)
        {
            id = System.Guid.NewGuid().ToString();
        }
    }

    protected virtual void Update()
    {
        // Pieces that fall below a world height of -40 are destroyed without rubble or crash
        // sound.
        if (this.transform.position.y < -40)
        {
            DestroyPiece();
        }
    }

    public virtual void DoDeletePiece()
    {
    }

    protected override void DoOnDoubleClick()
    {
        if (GUIViewController.GetSingleton ().currentViewMode != GUIViewController.ViewMode.BUILD)
        {
            return;
        }
        DoDeletePiece ();
    }

    /// <summary>
    /// Collisions count only for non-kinematic bodies and never with soldiers. The damage is the
    /// relative speed, and only when that speed exceeds minForceToCount. With the 25% cap,
    /// forceToEndure 10, forceTaken 6 and an impact of 3, the sum of 9 passes 7.5, so the impact is
    /// cut to 1.5.
    /// </summary>
    protected virtual void OnCollisionEnter2D(Collision2D collision)
	{
        if (GetComponent<Rigidbody2D>().isKinematic) {
            return;
        }

        if (collision.gameObject.layer == LayerMask.NameToLayer("Soldier") || collision.gameObject.layer == LayerMask.NameToLayer("SoldierFeet"))
        {
            return;
        }

        if (collision.relativeVelocity.magnitude > this.minForceToCount && !tutorialCantTakeStructuralDamage)
        {
            var impactForce = collision.relativeVelocity.magnitude;
            if (tutorialCantGoBelow25PercentHealth && (impactForce + forceTaken) > forceToEndure * 0.75f)
            {
                impactForce = Mathf.Max(0, forceToEndure * 0.75f - forceTaken);
            }

            // The damaged sound plays only for hits above a fifth of forceToEndure, which is 2 for
            // the default of 10.
            if (impactForce > this.forceToEndure * 0.2f && damagedSoundKey != string.Empty)
            {
                GameViewBehaviour.BroadcastToAllGameObjectsWithInterface<IPlaySoundHandler>((x, y) => x.OnPlayWorldSoundEvent(damagedSoundKey, transform.position, 1));
            }

            forceTaken += impactForce;

            OnDamageReceived(impactForce);
        }
    }

    public virtual void FixedUpdate()
    {
        this.SolveDamage ();
    }

    public virtual void HitDamage(float damage, bool isStructural)
    {
        this.forceTaken += damage;

        OnDamageReceived(damage);

        if (damage > this.forceToEndure * 0.2f && damagedSoundKey != string.Empty)
        {
            GameViewBehaviour.BroadcastToAllGameObjectsWithInterface<IPlaySoundHandler>((x, y) => x.OnPlayWorldSoundEvent(damagedSoundKey, transform.position, 1));
        }
        
        SolveDamage ();
    }

    public bool IsTargetable() {
        return true;
    }

    /// <summary>
    /// Every piece carries only the Wall tag, so this is true when Wall is among the given tags.
    /// </summary>
    public virtual bool HasAnyTargetingTag(params Target.TargetTag[] tags) {
        foreach (var tag in tags) {
            if (tag == Target.TargetTag.Wall)
                return true;
        }

        return false;
    }

    /// <summary>
    /// True only when each given tag is Wall, so an empty list returns true.
    /// </summary>
    public virtual bool HasAllTargetingTags(params Target.TargetTag[] tags) {
        foreach (var tag in tags) {
            if (tag != Target.TargetTag.Wall)
                return false;
        }

        return true;
    }

    public Target.Team GetTeam() {
        return Target.Team.Defender;
    }

    public GameObject GetGameObject() {
        // Unity's overloaded equality makes this true once the object is destroyed, so a held
        // reference to a destroyed piece yields null.
        if (this == null) {
            return null;
        }

        return this.gameObject;
    }

    public Rect GetAttackableRect() {
        var position = this.transform.position;
        return new Rect(position.x, position.y, 0, 0);
    }

    public void ApplyDamage(float amount) {
        HitDamage(amount, true);
    }

    private void SolveDamage()
    {
        if (this.forceTaken > this.forceToEndure)
        {
            if (this.crashEffect)
            {
                GameViewBehaviour.BroadcastToAllGameObjectsWithInterface<ISpawnEffectHandler>((x, y) => x.SpawnEffect(EffectManager.EffectType.BuildingRubble, transform.position, 1f, 0f));
            }

            if (crashSoundKey != string.Empty)
            {
                GameViewBehaviour.BroadcastToAllGameObjectsWithInterface<IPlaySoundHandler>((x, y) => x.OnPlayWorldSoundEvent(crashSoundKey, transform.position, 1));
            }

			DestroyPiece();
		}
	}

    /// <summary>
    /// The validator sees the transform before Destroy, which Unity carries out at the end of the
    /// frame.
    /// </summary>
    protected virtual void DestroyPiece()
    {
        ConstructionValidator.MaybeReportInvalid (this.transform);
        Destroy(this.gameObject);
    }

    public abstract List<ConnectionPoint> GetPoints();
}
