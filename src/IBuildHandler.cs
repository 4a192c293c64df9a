/*
 * Event-system callbacks raised when building a piece starts and when it finishes.
 */
using UnityEngine.EventSystems;

public interface IBuildHandler : IEventSystemHandler
{
    void OnBuildStarted(BuildingPiece room);
    void OnBuildFinished(BuildingPiece room);
}
