using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Runs the Validate view that follows UIBuild.Validate's save: for validateSeconds the castle
/// stands on its own, a piece lost meanwhile is reported invalid, then every piece's stress is
/// read and the weak ones shown (IShowWeakPointHandler). The rooms count as validated and the
/// view returns to Main.
/// </summary>
public class ConstructionValidator : GameViewBehaviour, IShowWeakPointHandler
{
    public float validateSeconds = 2f;

    /// <summary>
    /// Pieces at or above this stress level are shown as weak points.
    /// </summary>
    public float weakStressLevel = 0.75f;

    public List<ConstructionPiece> weakPieces = new List<ConstructionPiece>();
    public List<Vector3> invalidPositions = new List<Vector3>();

    static ConstructionValidator singleton;

    private bool validating;
    private bool finished;
    private float startedAt;

    protected override void Awake()
    {
        base.Awake();
        singleton = this;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (singleton == this) {
            singleton = null;
        }
    }

    void Update()
    {
        if (currentGameView != GameViewController.GameView.Validate) {
            validating = false;
            finished = false;
            return;
        }
        if (finished) {
            return;
        }
        if (!validating) {
            validating = true;
            startedAt = Time.time;
            weakPieces.Clear();
            invalidPositions.Clear();
        } else if (Time.time - startedAt >= validateSeconds) {
            Finish();
        }
    }

    void Finish()
    {
        foreach (ConstructionPiece piece in ConstructionPiece.GetAllPieces()) {
            float stress = piece.GetStressLevel();
            if (stress >= weakStressLevel) {
                piece.ShowStressLevel(stress);
            }
        }
        foreach (BuildingPiece building in BuildingPiece.GetAllBuildings()) {
            building.MarkValidated();
        }
        validating = false;
        finished = true;
        RequestGameView(GameViewController.GameView.Main, GameViewController.GameViewChangeSource.System);
    }

    /// <summary>
    /// Called as a piece is destroyed: during validation it means the castle lost a part.
    /// </summary>
    public static void MaybeReportInvalid(Transform piece)
    {
        if (singleton == null || !singleton.validating) {
            return;
        }
        singleton.invalidPositions.Add(piece.position);
        Debug.LogWarning("Castle lost a piece during validation at " + piece.position);
    }

    public void OnShowWeakPoint(ConstructionPiece piece, float stressLevel)
    {
        if (!weakPieces.Contains(piece)) {
            weakPieces.Add(piece);
        }
    }
}
