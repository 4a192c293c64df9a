/*
 * Receivers told to show a construction piece as a weak point with its stress level.
 */
using UnityEngine.EventSystems;

public interface IShowWeakPointHandler : IEventSystemHandler {
	void OnShowWeakPoint(ConstructionPiece piece, float stressLevel);
}
