/*
 * Sent by LanguageController.SetLanguage after the new language's texts are loaded.
 */
using UnityEngine.EventSystems;

public interface ILanguageSetHandler : IEventSystemHandler {
	void OnLanguageSet(LanguageController.Language oldLanguage, LanguageController.Language newLanguage);
}
