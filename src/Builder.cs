/// <summary>
/// The castle's builders: each room under construction or upgrade keeps one busy. The throne
/// room's level gives their number (one builder per level), so a castle builds that many rooms at
/// once.
/// </summary>
public static class Builder
{
    public static int GetTotalBuilderCount()
    {
        return System.Math.Max(1, BuildingPiece.GetThroneRoomLevel());
    }

    public static int GetCurrentBuilderCount()
    {
        int busy = 0;
        foreach (BuildingPiece building in BuildingPiece.GetAllBuildings()) {
            if ((!building.isBuilt && building.buildingStartedTimestamp > 0d) || building.isUpgrading) {
                busy++;
            }
        }
        return busy;
    }

    public static bool HasFreeBuilder()
    {
        return GetCurrentBuilderCount() < GetTotalBuilderCount();
    }
}
