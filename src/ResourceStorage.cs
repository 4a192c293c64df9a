using UnityEngine;

/// <summary>
/// A room feature that stores gold or mana: its capacity, from its level's configuration, adds to
/// the player's storage capacity once the room is built.
/// </summary>
public class ResourceStorage : BuildingFeature
{
    public ResourceManager.ResourceType resourceType;
    public int capacity;

    void Start() {
        Configure();
    }

    protected override void SetConfigs(int level) {
        StorageConfigurations.SetConfigs(this, level);
    }
}
