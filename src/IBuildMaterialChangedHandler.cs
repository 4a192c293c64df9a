/*
 * Receivers given the previous and the new build material when it changes.
 */
using UnityEngine.EventSystems;

public interface IBuildMaterialChangedHandler : IEventSystemHandler {
	void OnBuildMaterialChanged(GameViewData.BuildMaterial oldMaterial, GameViewData.BuildMaterial newMaterial);
}
