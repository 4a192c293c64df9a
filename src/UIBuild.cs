/*
 * Runs the castle build screen. When the view is shown it resets the tutorial wall count and the
 * animator. It passes material choices to ConstructionSingleton, opens and closes the rooms panel,
 * and allows the move to validation only when every IPreValidatedObject reports valid.
 * OnEnterTutorialState raises private tutorial flags, and the UI handlers consume them. Each
 * handler that finds its flag set broadcasts ICompleteTutorialObjectiveHandler once, clears the
 * flag, and in some cases arms the next one. The exit dialog and the failed-validation dialog both
 * store their ID in dialogWindowID, so their button callbacks can close them.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using System.Collections.Generic;

// Initiate room build.
public class UIBuild : GameViewBehaviour,
IBuildRoomHandler,
IBuildShowRoomsHandler,
IEnterTutorialStateHandler,
ITutorialWallDrawnHandler,
IUIGameViewHandler {
    
    private bool castleHasBeenEdited;
    /// <summary>
    /// Holds the ID of the dialog this class last opened, so the button callbacks close that
    /// dialog. A second dialog opened before the first closes replaces the ID.
    /// </summary>
    private int dialogWindowID;

    /// <summary>
    /// Root of the rooms panel. Only its hierarchy gets IShowUIElementHandler when the panel opens.
    /// </summary>
    public GameObject roomsRoot;


    /// <summary>
    /// Static, so every UIBuild instance shares it. It counts the tutorial walls drawn since the
    /// view was last shown.
    /// </summary>
    public static int wallCount = 0;
    public void OnGameViewShown() {
        wallCount = 0;
        castleHasBeenEdited = false;
        animator.SetBool("show_rooms", false);

        // In the GoToBuild and GoToBuildAgain states, reaching this view is itself an objective.
        // Clearing the flag stops later shows from completing it again.
        if (tutorialGoToRoom) {
            BroadcastToAllGameObjectsWithInterface<ICompleteTutorialObjectiveHandler>((x, y) => {
                x.OnTutorialObjectiveCompleted();
            });
            tutorialGoToRoom = false;
        }
    }
    public void OnGameViewHidden() {
        animator.SetBool("show_rooms", false);
    }

    // User wanted to exit build session.
    public void ExitGameView() {
        // --> Pop up dialog asking if player is sure
        dialogWindowID = ShowDialogWindow(GetLocalizedText("build.quit.areyousure"), new List<DialogButton>() {
            new DialogButton(GetLocalizedText("build.quit.yes"), ConfirmExitGameView, false),
            new DialogButton(GetLocalizedText("build.quit.no"), CancelExitGameView, true)
        });
    }

    /// <summary>
    /// Bound to the Yes button. It closes the dialog before asking for the Main view.
    /// </summary>
    private void ConfirmExitGameView() {
        // --> Hide dialog window and go to main
        HideDialogWindow(dialogWindowID);
        RequestGameView(GameViewController.GameView.Main, GameViewController.GameViewChangeSource.UI);
    }

    // Simply hide window.
    private void CancelExitGameView() {
        HideDialogWindow(dialogWindowID);
    }

    public void SetBuildMaterial(string materialName) {
        // Parses materialName without regard to case, then casts the BuildMaterial straight to a
        // PieceType, so the two enums must share numeric values. An unknown name makes Enum.Parse
        // throw before any state changes.
        GameViewData.BuildMaterial buildMaterialType = (GameViewData.BuildMaterial)System.Enum.Parse(typeof(GameViewData.BuildMaterial), materialName, true);
        ConstructionPiece.PieceType newPieceType = (ConstructionPiece.PieceType)buildMaterialType;

        if (newPieceType == ConstructionPiece.PieceType.WOOD && tutorialSelectWood) {
            BroadcastToAllGameObjectsWithInterface<ICompleteTutorialObjectiveHandler>((x, y) => {
                x.OnTutorialObjectiveCompleted();
            });
            tutorialSelectWood = false;
        }

        // The previous type is read before it is overwritten, so listeners receive both the old
        // and the new material.
        ConstructionPiece.PieceType oldPieceType = ConstructionSingleton.GetSingleton() != null ? ConstructionSingleton.GetSingleton().selectedPieceType : 0;
        ConstructionSingleton.GetSingleton().selectedPieceType = newPieceType;

        BroadcastToAllGameObjectsWithInterface<IBuildMaterialChangedHandler>((x, y) => {
            x.OnBuildMaterialChanged((GameViewData.BuildMaterial)oldPieceType, buildMaterialType);
        });

    }

    // Show / hide rooms
    public void ToggleRooms(bool showing) {
        // Any toggle, opening or closing, completes the BuildFirstRoom objective and arms the
        // defensive-tab step. This includes the closing call from OnRoomBuilt.
        animator.SetBool("show_rooms", showing);

        if (tutorialBuildFirstRoom) {
            BroadcastToAllGameObjectsWithInterface<ICompleteTutorialObjectiveHandler>((x, y) => {
                x.OnTutorialObjectiveCompleted();
            });
            tutorialBuildFirstRoom = false;
            tutorialClickDefensive = true;
        }
        if (tutorialTapRoomsAgain) {
            BroadcastToAllGameObjectsWithInterface<ICompleteTutorialObjectiveHandler>((x, y) => {
                x.OnTutorialObjectiveCompleted();
            });
            tutorialTapRoomsAgain = false;
        }

        // Only an opening toggle notifies the rooms hierarchy.
        if (showing) {
            BroadcastToHierarchy<IShowUIElementHandler>(roomsRoot, (x, y) => {
                x.OnUIElementShown();
            });
        }
    }

    // Check that all walls are continuous before allowing validation
    // --> Or we will show an error in the hierarchy
    public void Validate() {

        if (tutorialGoToValidate) {
            tutorialGoToValidate = false;
            BroadcastToAllGameObjectsWithInterface<ICompleteTutorialObjectiveHandler>((x, y) => {
                x.OnTutorialObjectiveCompleted();
            });
        }

        // valid starts true, and any object that returns false clears it, so a single failing
        // object blocks validation. With no IPreValidatedObject present, the build passes.
        bool valid = true;
        BroadcastToAllGameObjectsWithInterface<IPreValidatedObject>((x, y) => {
            if (!x.IsValid()) {
                valid = false;
            }
        });

        if (valid) {
            // --> Do last local save
            SaveGameStateManager.GetSingleton().SaveConstructionData(true);
            // Construction and economy data are both saved before the view request, so the
            // Validate view starts after the local save.
            SaveGameStateManager.GetSingleton().SaveEconomyData(true);

            RequestGameView(GameViewController.GameView.Validate, GameViewController.GameViewChangeSource.UI);
        } 
        // Show dialog telling the player what's wrong.
        else {
            // The only button just closes the dialog, leaving the player in the build view to fix
            // the walls.
            dialogWindowID = ShowDialogWindow(GetLocalizedText("build.prevalidate.fails"), new List<DialogButton>() {
                new DialogButton(GetLocalizedText("build.prevalidate.fails.continue"), HideDialog, true)
            });
        }
    }

    private void HideDialog() {
        HideDialogWindow(dialogWindowID);
    }

    // Called when player starts exploring the map.
    public void OnTemporarilyHideRooms() {
        // Goes through ToggleRooms, so hiding the rooms to explore can also complete a pending
        // tutorial objective.
        ToggleRooms(false);
    }

    // Called when player is finished exploring the map.
    public void OnReturnRooms() {

    }

    /// <summary>
    /// Each tutorial flag is set by OnEnterTutorialState or by the handler of the step before it,
    /// and is cleared by the handler that completes its objective.
    /// </summary>
    private bool tutorialGoToRoom;
    private bool tutorialBuildFirstRoom;
    private bool tutorialClickDefensive;
    private bool tutorialPlaceRoom;
    private bool tutorialGoToValidate;
    private bool tutorialSelectWood;
    private bool tutorialGoToArmyTab;
    private bool tutorialTapRoomsAgain;
    /// <summary>
    /// Pressing the defensive tab while its step is armed completes it, whether the tab turned on
    /// or off, and sets tutorialPlaceRoom.
    /// </summary>
    public void TutorialPressDefensiveRooms(bool toggled) {
        if (tutorialClickDefensive) {
            BroadcastToAllGameObjectsWithInterface<ICompleteTutorialObjectiveHandler>((x, y) => {
                x.OnTutorialObjectiveCompleted();
            });
            tutorialClickDefensive = false;
            tutorialPlaceRoom = true;
        }
    }

    public void TutorialPressArmyRooms(bool toggled) {
        if (tutorialGoToArmyTab) {
            BroadcastToAllGameObjectsWithInterface<ICompleteTutorialObjectiveHandler>((x, y) => {
                x.OnTutorialObjectiveCompleted();
            });
            tutorialGoToArmyTab = false;
        }
    }

    public void OnEnterTutorialState(TutorialManager tutorialManager, TutorialManager.TutorialState newState) {
        // Each state change first sets a default allowed connection. BuildFirstWalls then replaces
        // it with the first wall segment.
        ConnectionPoint.OnTutorialSetAllowedConnection(new Vector2(-999f, 0f), new Vector2(-999f, 4f));

        // The if/else chain below takes only one branch. Any state it does not name, GoToBuild
        // included, falls to the final else and clears the buildable-room limit.
        if (newState == TutorialManager.TutorialState.GoToBuild || newState == TutorialManager.TutorialState.GoToBuildAgain) {
            tutorialGoToRoom = true;
        }
        if (newState == TutorialManager.TutorialState.BuildFirstRoom) {
            tutorialBuildFirstRoom = true;
            BroadcastToAllGameObjectsWithInterface<ISetOnlyBuildableRoomHandler>((x, y) => {
                x.OnSetOnlyBuildableRoom(BuildingPiece.BuildingType.HARPOON_DEF);
            });

        } else if (newState == TutorialManager.TutorialState.SelectWood) {
            tutorialSelectWood = true;
        } else if (newState == TutorialManager.TutorialState.BuildFirstWalls) {            
            ConnectionPoint.OnTutorialSetAllowedConnection(new Vector2(-18f, 2f), new Vector2(-26f, 2f));
        } else if (newState == TutorialManager.TutorialState.FirstValidate) {
            BroadcastToAllGameObjectsWithInterface<ISetOnlyBuildableRoomHandler>((x, y) => {
                x.OnClearOnlyBuildableRoom();
            });
            tutorialGoToValidate = true;
        } else if (newState == TutorialManager.TutorialState.BuildNest) {
            // BuildNest arms three steps at once: tapping rooms again, the army tab and
            // validation. It also limits building to NEST.
            tutorialTapRoomsAgain = true;
            tutorialGoToArmyTab = true;
            BroadcastToAllGameObjectsWithInterface<ISetOnlyBuildableRoomHandler>((x, y) => {
                x.OnSetOnlyBuildableRoom(BuildingPiece.BuildingType.NEST);
            });
            tutorialGoToValidate = true;
        } else if (newState == TutorialManager.TutorialState.Done) {
            ConnectionPoint.OnClearAllowedConnection();
        } else {
            BroadcastToAllGameObjectsWithInterface<ISetOnlyBuildableRoomHandler>((x, y) => {
                x.OnClearOnlyBuildableRoom();
            });
        }




        // Depends on the order of TutorialState values: every state at or after GoToTrain shows
        // the back button.
        animator.SetBool("tutorial_show_back", newState >= TutorialManager.TutorialState.GoToTrain);
        animator.SetBool("tutorial_show_materials", newState == TutorialManager.TutorialState.SelectWood || newState == TutorialManager.TutorialState.BuildFirstWalls || newState == TutorialManager.TutorialState.Done);
        // Validate is shown for FirstValidate or any state from BuildFirstWalls on, except
        // BuildNest. In BuildNest, OnRoomBuilt turns it on once a nest is placed.
        animator.SetBool("tutorial_show_validate", (newState == TutorialManager.TutorialState.FirstValidate || newState >= TutorialManager.TutorialState.BuildFirstWalls) && newState != TutorialManager.TutorialState.BuildNest);

    }

    public void OnRoomBuilt(BuildingPiece.BuildingType buildingType, Vector3 position) {
        // Closes the rooms panel after each placement.
        ToggleRooms(false);
        Debug.Log("room built!");
        if (TutorialManager.tutorialState == TutorialManager.TutorialState.BuildNest && buildingType == BuildingPiece.BuildingType.NEST) {
            animator.SetBool("tutorial_show_validate", true);
        }
    }

    public void OnTutorialWallDrawn() {
        // The first wall moves the allowed connection on to the second segment. Every later wall
        // broadcasts completion, so a third wall broadcasts it again.
        wallCount++;

        if (wallCount == 1) {
            ConnectionPoint.OnTutorialSetAllowedConnection(new Vector2(-26f, 2f), new Vector2(-26f, -4f));
        } else {
            BroadcastToAllGameObjectsWithInterface<ICompleteTutorialObjectiveHandler>((x, y) => {
                x.OnTutorialObjectiveCompleted();
            });
        }
    }
}
