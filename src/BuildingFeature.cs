using UnityEngine;

/// <summary>
/// A part of a room's behaviour (a tower, a trainer). It reads its room's state and is told by the
/// room when construction starts, ends and when an upgrade finishes.
/// </summary>
public abstract class BuildingFeature : GameViewBehaviour
{
    private BuildingPiece building;

    public bool isBuilt {
        get { return GetBuilding() != null && GetBuilding().isBuilt; }
    }

    public bool isUpgrading {
        get { return GetBuilding() != null && GetBuilding().isUpgrading; }
    }

    /// <summary>
    /// The room this feature belongs to: on the same object or a parent of it.
    /// </summary>
    public BuildingPiece GetBuilding()
    {
        if (building == null) {
            building = GetComponentInParent<BuildingPiece>();
        }
        return building;
    }

    public virtual void StartConstruction()
    {
        Configure();
    }

    public virtual void AfterConstructed()
    {
        Configure();
    }

    public virtual void OnUpgradeFinished()
    {
        Configure();
    }

    /// <summary>
    /// Reads the feature's configuration for its room's level (SetConfigs).
    /// </summary>
    protected void Configure()
    {
        BuildingPiece building = GetBuilding();
        if (building != null) {
            SetConfigs(building.buildingLevel);
        }
    }

    /// <summary>
    /// Features with a configuration per level copy it here.
    /// </summary>
    protected virtual void SetConfigs(int level)
    {
    }

    /// <summary>
    /// True when the feature handled a tap on its room itself; false lets the room open the
    /// inspect window.
    /// </summary>
    public virtual bool OnClick()
    {
        return false;
    }

    public virtual void OnSelect()
    {
    }

    public virtual void OnDeselect()
    {
    }
}
