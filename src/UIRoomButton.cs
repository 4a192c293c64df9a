/*
 * Drives one shop button for a building type: it shows the price, the cost resource and the count
 * against the limit, and lets the player drag it out to place a new room. OnBeginDrag starts a
 * button drag only when the room is buildable. OnDrag moves the button until it is over 100 units
 * from its start, then builds the room and moves that instead while other rooms are hidden.
 * OnEndDrag brings the rooms back and resets the button. Tutorial handlers restrict which button
 * is buildable and where the room must go.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using System.Collections.Generic;

public class UIRoomButton : GameViewBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, ILanguageSetHandler, IEnterTutorialStateHandler, ISetOnlyBuildableRoomHandler, IShowUIElementHandler
{
	public BuildingPiece.BuildingType buildingType;
	public Text roomName;
	public Text price;
	public Text available;
	
	public Image goldIcon;
	public Image manaIcon;
	
	/// <summary>
	/// The room built by the current drag; it is null before the build distance is reached, if
	/// building failed, and after the drag ends.
	/// </summary>
	private BuildingPiece nowDragging;
	private Vector3 myRealPosition;
	
	/// <summary>
	/// Drag phases: draggingButton while the button itself follows the pointer, draggingRoom once
	/// the room has been built and follows the pointer instead.
	/// </summary>
	private bool draggingButton;
	private bool draggingRoom;
	
	private bool buildable = false;
	
	private bool disabledByTutorial = false;
	
	private Vector2? tutorialRequiredBuildingPosition;
	
	void Start ()
	{
	}
	
	public void OnUIElementShown()
	{
		UpdateInfo();
	}
	
	void Update()
	{
		// Drags set the world position, so z is flattened back to 0 every frame.
		transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 0);
	}
	
	private void UpdateInfo()
	{
		ConstructionManager.BuildingErrorCodes error = ConstructionSingleton.GetSingleton().CanIBuild(buildingType);
		// A type that CanIBuild accepts is still unbuildable while a tutorial limits building to
		// another type.
		buildable = error == ConstructionManager.BuildingErrorCodes.Success && !disabledByTutorial;
		animator.SetBool("buildable", buildable);
		
		KeyValuePair<int, int> countLimit = ConstructionSingleton.GetSingleton().GetBuildingCountAndLimit(buildingType);
		// A count of 2 with a limit of 5 shows as "2/5".
		available.text = string.Empty + countLimit.Key + "/" + countLimit.Value;
		
		Configurations.BuildingConfiguration config = Configurations.GetSingleton().GetBuildingConfigurations(buildingType, 1);
		price.text = "" + config.buildingCost;
		if (config.costResource == ResourceManager.ResourceType.GOLD)
		{
			DyeToGold(price);
		}
		else
		{
			DyeToMana(price);
		}
		goldIcon.enabled = (config.costResource == ResourceManager.ResourceType.GOLD);
		manaIcon.enabled = (config.costResource == ResourceManager.ResourceType.MANA);
	}

	public void OnLanguageSet (LanguageController.Language oldLanguage, LanguageController.Language newLanguage)
	{
		roomName.text = GetLocalizedText("building." + buildingType.ToString().ToLower() + ".name");
	}
	
	public void DisplayRoomInfo()
	{
		GameViewData.RoomInfo info = gameViewData.GetRoomInfo(buildingType);
		BroadcastToAllGameObjectsWithInterface<IDisplayBuyRoomHandler>((x,y) => x.OnDisplayBuyRoom(info));
	}
	
	public void OnDrag(PointerEventData eventData)
	{	
		if (draggingButton)
		{
			// The distance is taken before the move, so it lags one event behind; alpha is 1 up to
			// 50 units, 0.5 at 80 and 0 from 110, so it is about 0.17 when the room spawns just
			// past 100.
			float distance = Vector3.Distance(myRealPosition, transform.position);
	
			Vector3 movePosition = uiCamera.cam.ScreenToWorldPoint(eventData.position);
			movePosition.z = 0;
			transform.position = movePosition;
			GetComponent<CanvasGroup>().alpha = Mathf.InverseLerp(110f, 50f, distance);
			
			//Launch a new room at the right place
			if (distance > 100)
			{
				
				// Maps the button's point on the UI camera to the same viewport spot under the
				// main camera, so the room appears under the finger.
				Vector3 realPos = Camera.main.ViewportToWorldPoint(uiCamera.cam.WorldToViewportPoint(transform.position));
				realPos.z = 0;
				BuildingPiece newPiece;
				if (ConstructionSingleton.GetSingleton().BuildBuilding(buildingType, realPos, out newPiece) == ConstructionManager.BuildingErrorCodes.Success)
				{
					nowDragging = newPiece;
					UnityEngine.Debug.Log(nowDragging.name);
				}
				
				// The phase switches even if building failed; the room branch below then finds
				// nowDragging null and ends the drag.
				draggingButton = false;
				draggingRoom = true;
	
				transform.position = myRealPosition;
				
				BroadcastToAllGameObjectsWithInterface<IBuildShowRoomsHandler>((x,y) => x.OnTemporarilyHideRooms());
			}
		}
		if (draggingRoom)
		{
			if (nowDragging == null)
			{
				draggingRoom = false;
				return;
			}
			
			Vector3 movePosition = Camera.main.ScreenToWorldPoint(eventData.position);
			movePosition.z = 0;
			nowDragging.transform.position = movePosition;
			
			// Every MoveObserver on the room is told after each step.
			foreach (MoveObserver mo in nowDragging.GetComponents<MoveObserver>()){
				mo.OnMoved();
			}
		}
	}
	
	public void OnBeginDrag(PointerEventData eventData)
	{
		if (!buildable)
			return;
		
		myRealPosition = transform.position;
		draggingButton = true;
		draggingRoom = false;
	}
	
	public void OnEndDrag(PointerEventData eventData)
	{
		if (nowDragging != null && tutorialRequiredBuildingPosition.HasValue)
		{
			// The tutorial position is handed to the room before nowDragging is cleared.
			nowDragging.SetTutorialRequiredPosition(tutorialRequiredBuildingPosition.Value);
		}
		nowDragging = null;
		
		BroadcastToAllGameObjectsWithInterface<IBuildShowRoomsHandler>((x,y) => x.OnReturnRooms());
		
		CanvasGroup cg = GetComponent<CanvasGroup>();
		cg.alpha = 1;

		// This is still true only if the drag never got past 100 units, so the button snaps back.
		if (draggingButton)
		{
			transform.position = myRealPosition;
		}
	}

	public void OnEnterTutorialState(TutorialManager tutorialManager, TutorialManager.TutorialState newState)
	{
		if (newState == TutorialManager.TutorialState.BuildFirstRoom)
		{
			tutorialRequiredBuildingPosition = new Vector2(-4, 2);
		}
		else if (newState == TutorialManager.TutorialState.BuildNest)
		{
			tutorialRequiredBuildingPosition = new Vector2(-22, 5);
		}
		else
		{
			tutorialRequiredBuildingPosition = null;
		}
	}

	public void OnSetOnlyBuildableRoom(BuildingPiece.BuildingType buildingType)
	{
		// Every button gets this call, and only the one matching the given type stays enabled.
		disabledByTutorial = buildingType != this.buildingType;
		UpdateInfo();
	}

	public void OnClearOnlyBuildableRoom()
	{
		disabledByTutorial = false;
		UpdateInfo();
	}
}
