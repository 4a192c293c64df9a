using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The building materials of the castle. The throne room's level sets, per material, whether it
/// is known and how many units may stand (capacity); a piece uses one unit per 2 units of length.
/// Free material is capacity less what stands. A piece costs its configured gold per unit, given
/// back when a piece is removed with a refund.
/// </summary>
public class ConstructionInventory
{
    static ConstructionInventory singleton;

    /// <summary>
    /// Pieces removed this frame still exist until the end of the frame; they no longer count.
    /// </summary>
    private HashSet<ConstructionPiece> removedPieces = new HashSet<ConstructionPiece>();

    public static ConstructionInventory GetSingleton()
    {
        if (singleton == null) {
            singleton = new ConstructionInventory();
        }
        return singleton;
    }

    public bool HasDiscoveredMaterial(ConstructionPiece.PieceType type)
    {
        return GetCapacity(type) > 0 && GetAllowedLevel(type) > 0;
    }

    public int GetCapacity(ConstructionPiece.PieceType type)
    {
        return Configurations.GetSingleton().GetAllowedPiecesAmount(
            BuildingPiece.BuildingType.THRONE_ROOM, BuildingPiece.GetThroneRoomLevel(), type);
    }

    public int GetAllowedLevel(ConstructionPiece.PieceType type)
    {
        return Configurations.GetSingleton().GetAllowedPiecesLevel(
            BuildingPiece.BuildingType.THRONE_ROOM, BuildingPiece.GetThroneRoomLevel(), type);
    }

    /// <summary>
    /// Units of the material standing in the castle.
    /// </summary>
    public int GetCount(ConstructionPiece.PieceType type)
    {
        removedPieces.RemoveWhere(x => x == null);
        int count = 0;
        foreach (ConstructionPiece piece in ConstructionPiece.GetAllPieces()) {
            if (piece.type == type && !removedPieces.Contains(piece)) {
                count += GetUnits(piece.pieceLength);
            }
        }
        return count;
    }

    public int GetFreeMaterialCount(ConstructionPiece.PieceType type)
    {
        return Mathf.Max(0, GetCapacity(type) - GetCount(type));
    }

    public static int GetUnits(float length)
    {
        return Mathf.Max(1, Mathf.RoundToInt(Mathf.Abs(length) / 2f));
    }

    /// <summary>
    /// Gold for a piece of the material, level and length.
    /// </summary>
    public static int GetCost(ConstructionPiece.PieceType type, int level, float length)
    {
        return Configurations.GetSingleton().GetPieceConfigurations(type, level).buildingCost * GetUnits(length);
    }

    public void PieceRemoved(ConstructionPiece piece, bool addToMaterial)
    {
        removedPieces.Add(piece);
        if (!addToMaterial) {
            return;
        }
        int refund = piece.buildingCost * GetUnits(piece.pieceLength);
        // What was paid comes back whole, whatever room the storage has.
        if (ResourceManager.GetSingleton() != null) {
            ResourceManager.GetSingleton().SetResource(ResourceManager.ResourceType.GOLD,
                StaticGameUtility.GetResource(ResourceManager.ResourceType.GOLD) + refund);
        } else {
            StaticGameUtility.AddResource(ResourceManager.ResourceType.GOLD, refund);
        }
    }
}
