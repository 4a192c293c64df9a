/// <summary>
/// Sets a ResourceStorage's capacity from the Configurations singleton entry for its BuildingPiece
/// type and the given level.
/// </summary>
public class StorageConfigurations {
    public StorageConfigurations() { }

    public static void SetConfigs(ResourceStorage storage, int level) {
        Configurations.StorageConfiguration configs = Configurations.GetSingleton().GetStorageConfigurations(storage.GetComponent<BuildingPiece>().type, level);
        storage.capacity = configs.capacity;
    }
}
