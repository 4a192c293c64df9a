/*
 * Event-system callbacks for the login flow: showing registration, registration failure, login
 * done and server unavailable.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public interface IGameLoginHandler : IEventSystemHandler {
	void OnRegisterShow();
	void OnRegisterFailed(string message);
	void OnLoginDone();

	void OnServerNotAvailable ();
}
