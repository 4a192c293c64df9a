/*
 * Event-system callbacks that show or hide a tutorial dialog line.
 */
using UnityEngine.EventSystems;

public interface IDisplayTutorialDialogHandler : IEventSystemHandler
{
    /// <summary>
    /// The line is chosen by character and key, and five boolean flags set blocking and screen
    /// placement.
    /// </summary>
    void OnDisplayTutorialDialog (TutorialDialogController.TutorialCharacter character, string dialogKey,
	                             bool blockInteraction, bool requireTaskCompletionToContinue, bool keepBlockingAfterLine, bool displayOnTopLeft, bool displayOnBottomRight);

    void OnHideTutorialDialog ();
}
