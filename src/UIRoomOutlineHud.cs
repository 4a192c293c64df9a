/*
 * Draws an outline over a room in Build view, using one of four images chosen by whether the room
 * is validated and whether it sits on a floor. SetBuilding parents the overlay to the room and
 * sizes the canvas to the room's collider.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIRoomOutlineHud : GameViewBehaviour {
    private BuildingPiece room;
    public Canvas canvas;
    public Image placed;
    public Image misplaced;
    public Image placedWip;
    public Image misplacedWip;

	internal BuildingPiece GetBuildingPiece()
	{
		return room;
	}
	
	internal void SetBuilding(BuildingPiece room)
	{
		// Outside Build view, the room is not stored.
		if (currentGameView != GameViewController.GameView.Build)
		{
			return;
		}
		
		if (room == null)
		{
			this.room = room;
			return;
		}
		
		this.room = room;
		transform.SetParent(room.transform);
		transform.localPosition = Vector3.zero;
		transform.localScale = Vector3.one;
		
		RectTransform canvasRect = canvas.GetComponent<RectTransform>();
		
		Vector2 offset = room.buildModeCollider.offset;
		float width = room.buildModeCollider.bounds.size.x;
		float height = room.buildModeCollider.bounds.size.y;
		
		// The canvas spans the collider bounds around its offset, so width 4, height 2 and offset
		// (1,0) give offsetMax (3,1) and offsetMin (-1,-1).
		canvasRect.offsetMax = new Vector2(width / 2, height / 2) + offset;
		canvasRect.offsetMin = new Vector2(-width / 2, -height / 2) + offset;
	}
	
	void Update() {
		if (currentGameView != GameViewController.GameView.Build) {
			return;
		}
		if (room == null)
		{
			return;
		}

		// Exactly one of the four images is enabled.
		placed.enabled = room.HasBeenValidated() && room.placedToAFloor;
		misplaced.enabled = room.HasBeenValidated() && !room.placedToAFloor;
		placedWip.enabled = !room.HasBeenValidated() && room.placedToAFloor;
		misplacedWip.enabled = !room.HasBeenValidated() && !room.placedToAFloor;
	}
}
