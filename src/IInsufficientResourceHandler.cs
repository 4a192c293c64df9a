/*
 * Reports a resource below what is required, as current and required values; AmIInterestedIn picks
 * resources.
 */
using UnityEngine.EventSystems;

public interface IInsufficientResourceHandler : IEventSystemHandler {
	bool AmIInterestedIn(GameViewData.Resource resource);
	void OnInsufficientResource(GameViewData.Resource resourceType, float currentValue, float requiredValue);
}
