/*
 * Receivers given the username selected at registration.
 */
using UnityEngine.EventSystems;

public interface IGameRegisterHandler : IEventSystemHandler {
	void OnUsernameSelected(string username);
}
