using UnityEngine;
using UnityEngine.UI;

// Enables the material button depending on whether you have discovered it.
// Also shows the amount of material available for build out of the max allowed.
[RequireComponent(typeof(Button))]
public class UIBuildMaterialToggle : GameViewBehaviour {

    public ConstructionPiece.PieceType pieceType;
    public Text usedLabel;
    public Text inInventoryLabel;
    public Text costLabel;
    private Button button;

    private void Start() {
        button = GetComponent<Button>();
    }

    /// <summary>
    /// Refreshed every frame. Nothing changes until the inventory singleton exists.
    /// </summary>
    private void Update() {
        ConstructionInventory inventory = ConstructionInventory.GetSingleton();
        if (inventory != null) {
            button.interactable = inventory.HasDiscoveredMaterial(pieceType);
            inInventoryLabel.text = string.Empty + inventory.GetFreeMaterialCount(pieceType);
            // Shows placed pieces out of capacity, for example "12/40". The label above shows the
            // free count.
            usedLabel.text = string.Empty + inventory.GetCount(pieceType) + "/" + ConstructionInventory.GetSingleton().GetCapacity(pieceType);
            // The cost shown is always the level-1 configuration of the piece.
            costLabel.text = string.Empty + Configurations.GetSingleton().GetPieceConfigurations(pieceType, 1).buildingCost;
        }       
    }

}
