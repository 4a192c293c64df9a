/*
 * Prompt offering crystals for lacking resources, answered through a bool callback, and its
 * hiding.
 */
using System;
using UnityEngine.EventSystems;

public interface ICrystalUseHandler : IEventSystemHandler {
	void OnPromptCrystalUsage(int crystalCount, int amountOfResourcesLacking, ResourceManager.ResourceType type, Action<bool> callback);
	void OnHideCrystalPrompt();
}
