/*
 * Singleton that holds the active language's translations and its fonts. Awake loads
 * LocalizationSettings from Resources, picks the entry whose system language matches the device
 * and otherwise the first entry, and then subscribes to changes of localizationSetting. Each
 * change clears the key-to-text table and refills it from that language's JSON file.
 * GetTranslation reads the table statically through the singleton, GetFont builds and caches fonts
 * per size, and the next and previous helpers step through the language list with wraparound.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class TSLocalization : Singleton<TSLocalization> {

	/// <summary>
	/// The table and the EventVariable, starting at null, exist before Awake assigns a language.
	/// </summary>
	private TSLocalization () {

		activeLocalizationRows = new Dictionary<string, string>();
		localizationSetting = new EventVariable<TSLocalization, LanguageSetting> (this, null);
	}


	public event System.Action OnLocalizationUpdated;
	/// <summary>
	/// Static flag read by labels to skip all localization work.
	/// </summary>
	public static bool IsLocalizationEnabled = true;
	public const string LOCALIZATION_FILE_LOCATION = "Localization/";


	///PUBLIC
	public readonly EventVariable<TSLocalization, LanguageSetting> localizationSetting;
	public List<LanguageSetting> AllLanguagesNames {
		get {
			return settings.languageSettings;
		}
	}

	///PUBLIC
	public bool isFallbackLanguage {get; private set;}

	///PRIVATE
	private readonly Dictionary<string, string> activeLocalizationRows;
	private LocalizationSettings settings;

	void Awake () {

		settings = Resources.Load(LOCALIZATION_FILE_LOCATION + "LocalizationSettings") as LocalizationSettings;

		SystemLanguage currentLanguage = Application.systemLanguage;
		// The generic Chinese value is mapped to ChineseSimplified so that it can match a setting
		// using that value.
		if (currentLanguage == SystemLanguage.Chinese) {
			currentLanguage = SystemLanguage.ChineseSimplified;
		}

		LanguageSetting startLanguageSetting = settings.languageSettings.Find(l => l.unityRepresentative == currentLanguage);
		if (startLanguageSetting == null) {
			Debug.LogWarning ("Language setting not found! using first language setting");
			// At least one language setting is required; an empty list throws here.
			localizationSetting.value = settings.languageSettings[0];
		} else {
			localizationSetting.value = startLanguageSetting;
		}

		localizationSetting.onValueChangeImmediate += OnValueChanged_LocalizationSetting;
	}


	private void OnValueChanged_LocalizationSetting (LanguageSetting oldValue, LanguageSetting newValue) {

		//clear previous data
		if (oldValue != null) {
			// Old rows are cleared only when a previous language existed.
			activeLocalizationRows.Clear();
		}

		if (newValue != null) {

			// Reads Resources/Localization/<fileName>; a missing asset leaves translationFile null and
			// throws on translationFile.text.
			TextAsset translationFile = Resources.Load<TextAsset>(LOCALIZATION_FILE_LOCATION + newValue.fileName);
			TranslationData data = JsonUtility.FromJson<TranslationData>(translationFile.text);

			foreach (var translation in data.translations) {
				// For duplicate keys the first entry wins; later ones are logged and skipped.
				if (activeLocalizationRows.ContainsKey(translation.key)) {
					Debug.LogWarningFormat("Translation key {0} already exists", translation.key);
					continue;
				}
				activeLocalizationRows.Add(translation.key, translation.value);
			}
		}
	}


	public static string GetTranslation (string key, bool returnKeyIfTranslationMissing = true) {
		return Singleton<TSLocalization>.Instance.GetTranslationInternal (key, returnKeyIfTranslationMissing);
	}


	private string GetTranslationInternal (string key, bool returnKeyIfTranslationMissing) {

		string returnValue;
		// A missing key such as "menu.play" returns "menu.play", or "" when
		// returnKeyIfTranslationMissing is false.
		if (activeLocalizationRows.ContainsKey (key)) {
			returnValue = activeLocalizationRows[key];
		} else {
			returnValue = returnKeyIfTranslationMissing ? key : string.Empty;
		}
		return returnValue;
	}


	public Font GetFont (int fontSize) {

		// Fonts are cached on the current LanguageSetting, so the first request for size 24 builds
		// and stores a font and later requests reuse it.
		if (localizationSetting.value.loadedFonts.ContainsKey(fontSize)) {
			return localizationSetting.value.loadedFonts[fontSize];
		}

		List<string> availableOSFonts = new List<string>();
		if (Application.platform == RuntimePlatform.Android) {
			availableOSFonts = localizationSetting.value.useDefaultAndroidFonts;
		} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
			availableOSFonts = localizationSetting.value.useDefaultiOSFonts;
		} else {
			availableOSFonts = localizationSetting.value.useDefaultStandard;
		}


		List<string> osInstalledFonts = new List<string>(Font.GetOSInstalledFontNames());

		// Intersect keeps the order of the language's own list, so the first preferred font that
		// is installed is chosen.
		List<string> matchingFonts =  availableOSFonts.Intersect(osInstalledFonts).ToList();
		if (matchingFonts.Count > 0) {
			Font osFont = Font.CreateDynamicFontFromOSFont (matchingFonts[0], fontSize);
			localizationSetting.value.loadedFonts.Add (fontSize, osFont);
		} else {
			// With no installed match the language's own font is cached, even if it is null, and
			// labels then keep their font.
			localizationSetting.value.loadedFonts.Add (fontSize, localizationSetting.value.font);
		}

		return localizationSetting.value.loadedFonts[fontSize];
	}


	public int GetLanguageIndex (string languageName) {
		
		List<LanguageSetting> languages = AllLanguagesNames;

		// Returns -1 when no setting has that name.
		return languages.FindIndex (l => l.name == languageName);
	}


	public string GetNextLanguage (int currentLanguage) {
		List<LanguageSetting> languages = AllLanguagesNames;

		// Wraps forward: with 3 languages, index 2 resets to -1 and yields index 0; -1 also yields
		// 0.
		if (currentLanguage >= languages.Count - 1) {
			currentLanguage = -1;
		}

		return languages[++currentLanguage].name;
	}


	public string GetPreviousLanguage (int currentLanguage) {
		List<LanguageSetting> languages = AllLanguagesNames;

		// Wraps backward: with 3 languages, index 0 becomes 3 and yields index 2.
		if (currentLanguage <= 0) {
			currentLanguage = languages.Count;
		}

		return languages[--currentLanguage].name;
	}
}
