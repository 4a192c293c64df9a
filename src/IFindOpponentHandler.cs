/*
 * Receivers told whether a search found an opponent or not.
 */
using UnityEngine.EventSystems;

public interface IFindOpponentHandler : IEventSystemHandler {
	void OnOpponentFound();
	void OnOpponentNotFound();
}
