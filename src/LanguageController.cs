using UnityEngine;

using System.Collections.Generic;
using System.Xml;

/// <summary>
/// Holds the current language and its strings, read from Resources/Localization
/// (&lt;strings&gt;&lt;string key=".."&gt;text&lt;/string&gt;&lt;/strings&gt;). The scene's instance sets the
/// language at start, which names the room buttons.
/// </summary>
public class LanguageController : MonoBehaviour {

	public enum Language {
		English
	}

	public Language language = Language.English;

	private static Language currentLanguage = Language.English;
	private static Dictionary<string, string> texts;

	void Start() {
		SetLanguage(language);
	}

	public static void SetLanguage(Language newLanguage) {
		Language oldLanguage = currentLanguage;
		currentLanguage = newLanguage;
		texts = LoadTexts(newLanguage);

		GameViewBehaviour.BroadcastToAllGameObjectsWithInterface<ILanguageSetHandler>((x, y) => {
			x.OnLanguageSet(oldLanguage, newLanguage);
		});
	}

	public static bool HasText(string key) {
		return key != null && Texts().ContainsKey(key);
	}

	// A key without a text comes back as itself, so a server message shows as sent.
	public static string GetText(string key) {
		if (string.IsNullOrEmpty(key)) {
			return string.Empty;
		}
		string text;
		if (Texts().TryGetValue(key, out text)) {
			return text;
		}
		Debug.LogWarning("No text for key: " + key);
		return key;
	}

	private static Dictionary<string, string> Texts() {
		if (texts == null) {
			texts = LoadTexts(currentLanguage);
		}
		return texts;
	}

	private static Dictionary<string, string> LoadTexts(Language language) {
		Dictionary<string, string> loaded = new Dictionary<string, string>();
		string file = language == Language.English ? "Localization" : "Localization_" + language;
		TextAsset asset = Resources.Load(file) as TextAsset;
		if (asset == null) {
			Debug.LogError("Localization file missing: " + file);
			return loaded;
		}

		XmlDocument document = new XmlDocument();
		document.LoadXml(asset.text);
		foreach (XmlNode node in document.SelectNodes("/strings/string")) {
			XmlAttribute key = node.Attributes["key"];
			if (key != null) {
				loaded[key.Value] = node.InnerText;
			}
		}
		return loaded;
	}
}
