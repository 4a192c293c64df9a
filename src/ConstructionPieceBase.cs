/*
 * Contract for a construction piece that exposes its start and end connection points.
 */
using UnityEngine;

public interface ConstructionPieceBase {
	ConnectionPoint GetStartPoint();
	ConnectionPoint GetEndPoint();
}
