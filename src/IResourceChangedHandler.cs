/*
 * Resource changes with old and new values plus minimum and maximum; AmIInterestedIn picks
 * resources.
 */
using UnityEngine.EventSystems;

public interface IResourceChangedHandler : IEventSystemHandler {
	bool AmIInterestedIn(GameViewData.Resource resource);
	void OnResourceChanged(GameViewData.Resource resource, float oldValue, float newValue, float minimumValue, float maximumValue);
}
