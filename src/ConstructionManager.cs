/// <summary>
/// The answers of ConstructionSingleton.CanIBuild and BuildBuilding.
/// </summary>
public class ConstructionManager
{
    public enum BuildingErrorCodes
    {
        Success,
        NotAllowed,         // the throne room's level allows no room of this type
        LimitReached,       // as many rooms of this type as the throne room allows
        NoFreeBuilder,      // every builder is busy building or upgrading
        NotEnoughResources, // the level 1 cost cannot be paid
        NoPrefab            // the scene holds no prefab for the type
    }
}
