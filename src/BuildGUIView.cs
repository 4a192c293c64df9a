/*
 * Lets the build view choose the construction material by writing WOOD or STONE into the shared
 * ConstructionSingleton. Start resets the choice to wood each time the view starts, so stone has
 * to be picked again after reopening.
 */
using UnityEngine;

public class BuildGUIView : GUIViewController {

    protected override void Start()
    {
        base.Start();
        ConstructionSingleton constructionSingleton = ConstructionSingleton.GetSingleton();
        constructionSingleton.selectedPieceType = ConstructionPiece.PieceType.WOOD;
    }

    public void SelectWood()
    {
        ConstructionSingleton constructionSingleton = ConstructionSingleton.GetSingleton();
        constructionSingleton.selectedPieceType = ConstructionPiece.PieceType.WOOD;
    }

    public void SelectStone()
    {
        ConstructionSingleton constructionSingleton = ConstructionSingleton.GetSingleton();
        constructionSingleton.selectedPieceType = ConstructionPiece.PieceType.STONE;
    }
}
