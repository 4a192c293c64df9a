using UnityEngine;

/// <summary>
/// Marks a material button as the chosen one: its highlight shows while its material is the
/// selected build material.
/// </summary>
public class UIBuildMaterialHighlight : MonoBehaviour, IBuildMaterialChangedHandler
{
    public GameViewData.BuildMaterial material;
    public GameObject highlight;

    void Start()
    {
        ConstructionSingleton construction = ConstructionSingleton.GetSingleton();
        if (construction != null) {
            Show((int)construction.selectedPieceType == (int)material);
        }
    }

    public void OnBuildMaterialChanged(GameViewData.BuildMaterial oldMaterial, GameViewData.BuildMaterial newMaterial)
    {
        Show(newMaterial == material);
    }

    void Show(bool selected)
    {
        if (highlight != null) {
            highlight.SetActive(selected);
        }
    }
}
